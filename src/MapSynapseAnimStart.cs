/*
 * Keeps the Animator disabled until startDelay seconds pass while useTimer is set, then enables
 * it. With repeat on, the timer restarts and each cycle plays layer 0 from normalized time
 * startPoint.
 */
using UnityEngine;

public class MapSynapseAnimStart : MonoBehaviour {
	
	public float startDelay, repeatTime = 1.0f;
	private float timer;
	public bool useTimer, repeat;
	public float startPoint;

	// Use this for initialization
	void Start () {
		if(GetComponent<Animator>()){
			GetComponent<Animator>().enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(useTimer)
		timer += Time.deltaTime;
		
		// Nothing ever starts unless useTimer is set; without repeat it stays false after the
		// first trigger.
		if(timer >= startDelay && useTimer){
			timer = 0;
			useTimer = false;
			if(GetComponent<Animator>()){
				GetComponent<Animator>().enabled = true;
			}
			if(repeat){
				useTimer = true;
				if(GetComponent<Animator>()){
					GetComponent<Animator>().Play(0, 0, startPoint);
				}
			}
		}
	}
}
