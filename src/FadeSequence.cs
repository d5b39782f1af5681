using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades SpriteRenderers toward minAlpha or maxAlpha, either all at once or one more every interval
/// seconds when sequence is set.
/// </summary>
public class FadeSequence : MonoBehaviour {
	// fade the array of objects (spriteRenderer) - to go together, with delay, from min to max with enabling, and from max to min with disabling
	// the delay in between every two adjecent items is defined by 'interval' time value
	// every item starts with every other at once, if the previous item is not fully faded and disabled after the min
	// fadeObject frame is reversed as the last item referred as the frame
	
	public List<GameObject> fadeObjects = new List<GameObject>();
	private List<SpriteRenderer> currentObjectsSR  = new List<SpriteRenderer>();
	public bool isActive = true;
	public float speed = 0.5f;
	public float minAlpha;
	public float maxAlpha = 1f;
	public float interval = 0.2f;
	public bool sequence;
	public bool reverse;
	public float intervalTimer;
	public bool startTimer;
	public int currentIndex;
	public bool disableOther;
	private bool isActivePrev;
	private float newAlpha;
	public bool blink;
	public bool fading;
	public float currentAlpha;

	private void Awake () {
		// Setting isActivePrev and newAlpha in Awake means only a later change of isActive starts a
		// fade; without sequence the first Update brings the objects to the alpha of isActive, and
		// setObjectsColor sets the initial alpha.
		isActivePrev = isActive;
		newAlpha = isActive ? maxAlpha : minAlpha;
	}


	void Start () {
	}

	// summoned from Start in LevelResultAnimation: set color - alpha level instantly
	public void setObjectsColor() {
		for(int i = 0; i < fadeObjects.Count; i ++) {
			if(fadeObjects[i]) {
				if(fadeObjects[i].GetComponent<SpriteRenderer>()) {
					Color color = fadeObjects[i].GetComponent<SpriteRenderer>().color;
					color.a = isActive ? maxAlpha : minAlpha;
					fadeObjects[i].GetComponent<SpriteRenderer>().color = color;
				} else if (fadeObjects[i].GetComponent<AlphaControl>()) {
					fadeObjects[i].GetComponent<AlphaControl>().relativeAlpha = isActive ? maxAlpha : minAlpha;
				} else {
					Color color = fadeObjects[i].GetComponent<Renderer>().material.color;
					color.a = isActive ? maxAlpha : minAlpha;
					fadeObjects[i].GetComponent<Renderer>().material.color = color;
				}
			}
		}
	}
	
	void Update () {
		// to start fading on isActive state change
		if(isActive != isActivePrev) {
			newAlpha = isActive ? maxAlpha : minAlpha;
			// With reverse, the sequence starts from the last object and moves toward index 0.
			currentIndex = reverse ? fadeObjects.Count - 1 : 0;
			currentObjectsSR = new List<SpriteRenderer>();
			if(sequence) {
				intervalTimer = 0f;
				startTimer = true;
			}
		}

		// timer counting up
		if(startTimer) intervalTimer += Time.deltaTime;

		if(sequence && intervalTimer >= interval) { // the last one
			// currentObjectsSR.Count counts the fading objects SR
			if(currentIndex < fadeObjects.Count && currentIndex >= 0) {
				// only when new alpha is set - use on sequence
				intervalTimer = 0f;

				// Objects that finish fading are removed from the list, so the count check can
				// still allow a duplicate add.
				if(currentObjectsSR.Count != fadeObjects.Count) currentObjectsSR.Add(fadeObjects[currentIndex].GetComponent<SpriteRenderer>());

				// if reverse is on, move in reverse, else - in as usual direction
				currentIndex = reverse ? currentIndex - 1 : currentIndex + 1;
			} else { // if all the fadeObjects are added to SR, stop timer
				startTimer = false;
			}
		} else if(!sequence && currentIndex < fadeObjects.Count) {	// not to do the loop every Update
			// empty and reference all at the same time if not sequence
			currentObjectsSR = new List<SpriteRenderer>();
			for(int i = 0; i < fadeObjects.Count; i ++) {
				if(currentObjectsSR.Count != fadeObjects.Count) currentObjectsSR.Add(fadeObjects[i].GetComponent<SpriteRenderer>());
			}
			currentIndex = fadeObjects.Count; // it also serves to stop the repeated if use
		}

		// V2 = runtime referenced and emptied list type
		if(currentObjectsSR.Count > 0) {
			for(int i = 0; i < currentObjectsSR.Count; i ++) {
				if(currentObjectsSR[i]) {
					fade (currentObjectsSR[i], i);
				}
			}
		}

		isActivePrev = isActive;
	}

	private void fade (SpriteRenderer itemSR, int index) {
		if(itemSR) {

		Color color = itemSR.color;
		if(newAlpha != color.a) {
			float sign = Mathf.Sign(newAlpha - color.a);
			color.a += sign * Time.deltaTime / speed;
			color.a = Mathf.Clamp(color.a, minAlpha, maxAlpha);
			itemSR.color = color;
		} else {
			// Removing during the caller's forward loop skips the next entry for this frame; it is
			// picked up the frame after.
			currentObjectsSR.RemoveAt(index);
			if(blink) newAlpha = newAlpha == minAlpha ? maxAlpha : minAlpha;
			}
		return;
		}
	}
}
