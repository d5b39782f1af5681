/*
 * Pulses the alpha of a set of sprites after a click or drag on a path that isn't completed: alpha
 * ramps from 0 to maxAlpha, back to 0, and then blinking stops. The sprites can come from a
 * FadeSequence, and completion from the PathBehaviour key in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlinkPathOnClick : MonoBehaviour {

	public string prefKey = "";
	public	bool autoKey = true;
	public List<GameObject> fadeObjects = new List<GameObject>();
	public	bool autoGetFromFadeSequence = true;

	public float blinkSpeed = 0.35f;
	public float maxAlpha = 0.75f;
	private float blinkAlpha;
	private float blinkTimer;

	public	bool isBlinking;
	public	bool levelCompleted;

	void Start () {
		if (autoGetFromFadeSequence && GetComponent<FadeSequence>()) {
			fadeObjects = GetComponent<FadeSequence> ().fadeObjects;
		}

		if (autoKey && GetComponent<PathBehaviour> ()) {
			levelCompleted = PlayerPrefs.GetInt (GetComponent<PathBehaviour> ().key) > 0;
		}
	}

	void Update () {
		if (!levelCompleted && isBlinking) {
			// Timer moves by deltaTime/blinkSpeed and is clamped to 0..maxAlpha; with 0.35 and
			// 0.75, each ramp lasts about 0.26 s, and a negative blinkSpeed makes it fall.
			blinkTimer = Mathf.Clamp (blinkTimer + Time.deltaTime / blinkSpeed, 0f, maxAlpha);

			if (blinkTimer < maxAlpha) {
				foreach (GameObject item in fadeObjects) {
					SetAlpha (item, blinkTimer, 0f, maxAlpha);
				}
			} else {
				// Reaching maxAlpha flips the sign so the timer counts down; sprites aren't
				// updated on that frame.
				blinkSpeed = blinkSpeed * -1;
			}

			// Back at 0 while falling, the speed is made positive again and the pulse ends; clicks
			// during a pulse don't restart it.
			if (Mathf.Sign (blinkSpeed) == -1 && blinkTimer == 0) {
				blinkSpeed = blinkSpeed * -1;
				isBlinking = false;
			}
		}
	}

	void OnMouseDown(){
		isBlinking = true;
	}

	void OnMouseDrag(){
		isBlinking = true;
	}

	private void SetAlpha (GameObject item, float alpha, float min = 0f, float max = 1f){
		if (item.GetComponent<SpriteRenderer>()) {
			Color col = item.GetComponent<SpriteRenderer>().color;
			col.a = Mathf.Clamp(alpha, min, max);
			item.GetComponent<SpriteRenderer>().color = col;
		}
	}
}
