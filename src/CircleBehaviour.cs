/*
 * Test object that fades its material's alpha, moves with the Horizontal and Vertical axes at 10
 * units per second, and labels elapsed seconds, the quarter-second count and a counter raised
 * every 0.25 s.
 */
using UnityEngine;

public class CircleBehaviour : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Start()
	{
		base.InvokeRepeating("Incr", 0f, 0.25f);
	}

	private void Update()
	{
		this.timer += Time.deltaTime;
		this.counter += Mathf.Floor(this.timer / 0.25f);
		Color color = base.GetComponent<Renderer>().material.color;
		// PingPong over time times 4 rises from 0 to 1 in 0.25 s and falls back in 0.25 s, one
		// full fade every half second.
		color.a = Mathf.Lerp(0f, 1f, Mathf.PingPong(Time.time * 4f, 1f));
		base.GetComponent<Renderer>().material.color = color;
		Vector3 axisInput = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0f);
		base.transform.position += axisInput * 10f * Time.deltaTime;
	}

	private void Incr()
	{
		this.modulCounter += 1f;
	}

	private void OnGUI()
	{
		GUI.Label(new Rect(10f, 10f, 50f, 20f), Mathf.Floor(this.timer).ToString("00"));
		GUI.Label(new Rect(10f, 30f, 50f, 20f), Mathf.Floor(this.timer / 0.25f).ToString());
		GUI.Label(new Rect(10f, 50f, 50f, 20f), this.modulCounter.ToString());
	}

	private float timer;

	private float customTimer;

	private float counter;

	private float inter;

	/// <summary>
	/// Starts at -1 so the immediate first Incr call brings it to 0.
	/// </summary>
	private float modulCounter = -1f;
}
