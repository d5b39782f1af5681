/*
 * Fades this object's material alpha between 0 and 1 to follow isActive, starting at the matching
 * alpha with no fade.
 */
using UnityEngine;

public class fadeOnOff : MonoBehaviour {
	public bool isActive = true;
	public float speed = 0.05f;
	private bool isActivePrev;
	private float newAlpha; 

	void Start () {
		isActivePrev = isActive;
		Color color = GetComponent<Renderer>().material.color;
		color.a = isActive ? 1f : 0f;
		GetComponent<Renderer>().material.color = color;
		// When inactive, newAlpha stays 0, matching the alpha set above, so Update does nothing
		// until isActive changes.
		if(isActive) newAlpha = 1f;
	}
	
	void Update () {
		if(isActive != isActivePrev) {
			newAlpha = isActive ? 1f : 0f;
		}
		isActivePrev = isActive;

		Color color = GetComponent<Renderer>().material.color;
		if(newAlpha != color.a) {
			float sign = Mathf.Sign(newAlpha - color.a);
			// The step is per frame and does not scale with time. At 0.05, a full fade takes 20
			// frames, and Clamp01 lets the alpha reach exactly 0 or 1.
			color.a += sign * speed;
			color.a = Mathf.Clamp01(color.a);
			GetComponent<Renderer>().material.color = color;
		}
	}
}
