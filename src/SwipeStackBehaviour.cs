/*
 * Scrubs a stack of items by dragging on this object. Each item carries a swipeObjectAnimation.
 * Start puts this object at the front of linkedObjects, so the press, drag and release handlers
 * repeat their work on this stack and every linked one. OnMouseDown freezes each current item and
 * records where the drag starts. OnMouseDrag turns pointer travel into a frame index for
 * swipeObject, which moves to the previous or next item when the index leaves the sweep. OnMouseUp
 * hands each stack to finishSwipe, which lets the item play on and may move on to another item.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwipeStackBehaviour : MonoBehaviour {
	public float backgroundAnimationSpeed = 1f;
	public GameObject backgroundObject;
	public bool animateBackground;

	/// <summary>
	/// The items are visited in a cycle by currentItemIndex. Each one needs a swipeObjectAnimation,
	/// and Start reads entry 0, so the list must not be empty.
	/// </summary>
	public List<GameObject> items = new List<GameObject>();
	public int amountOfFrames = 80;
	[HideInInspector]
	public bool reverseMovement;
	public float dragSpeed = 1f;
	public float animationSpeed = 1f;
	public float startAnimPosition = 0.5f;
	private SwipeStackBehaviour anotherObjectScript;
	[HideInInspector]
	public int currentItemIndex;
	[HideInInspector]
	public GameObject currentItem;
	[HideInInspector]
	public swipeObjectAnimation currentChildScript;

	/// <summary>
	/// Start inserts this object at index 0 here and false at index 0 of reverseMove, so
	/// reverseMove[i] tells whether linkedObjects[i] moves against the drag.
	/// </summary>
	public List<GameObject> linkedObjects = new List<GameObject>();
	public List<bool> reverseMove = new List<bool>();
	private SwipeStackBehaviour cos;
	private Vector3 mouseStartPos;
	private Vector3 mousePos;
	private int startFrame;
	private float frameIndex;
	public float normalizedFrameIndex;
	private float levelProgress;
	private float mouseLastSpeed;
	private Camera mainCamera;
	private MainCameraScript mainCameraScript;
	public float localLevelProgress;
	public int stepsCounter;
	private int prevCurrentItemIndex;

	/// <summary>
	/// When set, the next release that moves to another item first removes the current item and
	/// then clears this flag.
	/// </summary>
	public bool delAfterStep;
	public bool viewAll;
	private int delCounter;

	private void Awake() {
		
	}

	void Start () {
		linkedObjects.Insert(0, this.gameObject);
		reverseMove.Insert(0, false);
		startFrame = amountOfFrames / 2;
		currentItemIndex = 0;
		currentItem = items [currentItemIndex];
		currentChildScript = currentItem.GetComponent<swipeObjectAnimation> ();
		currentChildScript.animationProgress = startAnimPosition;
	}

	private float prevMouseOffset;
	private float levelProgressResult;
	void Update () {
		
	}

	private float getMouseSpeed() {
		float horizontalMouse = Input.GetAxis("Mouse X");
		float verticalMouse = Input.GetAxis("Mouse Y");
		if (Mathf.Abs (horizontalMouse) >= Mathf.Abs (verticalMouse))
			return Mathf.Abs (horizontalMouse);
		else
			return Mathf.Abs (verticalMouse);
	}
	/// <summary>
	/// Returns the pointer's travel since mouseStartPos as a percentage of the screen along the
	/// dominant axis, with ties going to horizontal. For example, on a 1000x500 screen, 50 px right
	/// and 10 px up give 5 and 2, so 5 is returned.
	/// </summary>
	private float getMouseOffset() {
		Vector3 mouseFinishPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
		float horizontalMouse = (mouseFinishPos.x - mouseStartPos.x) / (Screen.width * 0.01f);
		float verticalMouse = (mouseFinishPos.y - mouseStartPos.y) / (Screen.height * 0.01f);
		if (Mathf.Abs (horizontalMouse) >= Mathf.Abs (verticalMouse))
			return horizontalMouse;
		else
			return verticalMouse;
	}
	/// <summary>
	/// Gives every linked stack this press position and a startFrame that matches its item's
	/// present progress. For example, progress 0.25 of 80 frames gives frame 20.
	/// </summary>
	private void OnMouseDown() {
		for (int i = 0; i < linkedObjects.Count; i++) {
			cos = linkedObjects [i].GetComponent<SwipeStackBehaviour> ();
			cos.currentChildScript.oneFramePlayback = true;
			cos.mouseStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
			cos.startFrame = Mathf.RoundToInt (cos.currentChildScript.animationProgress * cos.amountOfFrames);
		}
	}
	private void freePlay() {
		while (mouseLastSpeed > 0f) {
			mouseLastSpeed -= 0.05f;
		}
	}
	private void OnMouseUp() {
		for (int i = 0; i < linkedObjects.Count; i++) {
			cos = linkedObjects [i].GetComponent<SwipeStackBehaviour> ();
			cos.finishSwipe ();
		}
	}
	public void finishSwipe() {
		if (mouseLastSpeed > 0f)
			freePlay ();
		// A release whose offset rounds to zero, such as 0.4 percent, counts as a tap. The item is
		// unfrozen where it is, and nothing else changes.
		if (Mathf.Abs (Mathf.RoundToInt (getMouseOffset ())) < 1) {
			currentChildScript.oneFramePlayback = false;
			return;
		}
		// s is the item's resting progress and magZone the margin around it. With s at 0.5,
		// progress of 0.4 or less moves to the next item, 0.6 or more moves to the previous one,
		// and anything in between stays on the same item.
		float s = currentChildScript.stopPoint;
		float magZone = 0.1f;

		// While viewAll is set and delCounter is below 2, the list is cut down. A release below
		// the zone drops the first and last items on the first pass, then only the last item. A
		// release above it drops index 0, then index 1. delCounter counts a pass even when neither
		// side matches.
		if (viewAll && delCounter < 2) {
			if (normalizedFrameIndex <= s - magZone) {
				if (delCounter == 0) {
					items.RemoveAt (0);
					items.RemoveAt (items.Count - 1);
					currentItemIndex--;
				} else {
					items.RemoveAt (items.Count - 1);
				}
			} else if (normalizedFrameIndex >= s + magZone) {
				if (delCounter == 0) {
					items.RemoveAt (0);
				} else {
					items.RemoveAt (1);
				}
			}
			delCounter++;
		}
		// None of this runs for an item resting exactly at its stop point, so that item stays
		// frozen.
		if (currentChildScript.animationProgress != currentChildScript.stopPoint) {
			if (currentChildScript.animationProgress <= s - magZone) {
				currentChildScript.animationSpeed = -1f*animationSpeed;
				currentChildScript.oneFramePlayback = false;

				// Lowering the index lets the +1 below land on the item that followed the removed
				// one. For example, [A,B,C] at B becomes [A,C] with index 0, then 1, which is C.
				if (delAfterStep) {
					delCounter++;
					delAfterStep = false;
					items.RemoveAt (currentItemIndex);
					currentItemIndex--;
				}

				// The next item starts from progress 1 with negative speed, the same sign as the
				// item it replaces.
				currentItemIndex = (currentItemIndex + 1) % items.Count;
				currentItem = items [currentItemIndex];
				currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
				currentChildScript.animationProgress = 1f;

				currentChildScript.animationSpeed = -1f*animationSpeed;
				currentChildScript.oneFramePlayback = false;
				
				if (animateBackground && backgroundObject) {
					backgroundObject.GetComponent<swipeObjectAnimation> ().animationSpeed = -1f*animationSpeed;
					backgroundObject.GetComponent<swipeObjectAnimation> ().oneFramePlayback = false;
				}
			} else if (currentChildScript.animationProgress >= s + magZone) {
				// This mirrors the branch above: the previous item, wrapping from index 0 to the
				// last, starts at progress 0 with positive speed.
				currentChildScript.animationSpeed = 1f*animationSpeed;
				currentChildScript.oneFramePlayback = false;

				if (delAfterStep) {
					delCounter++;
					delAfterStep = false;
					items.RemoveAt (currentItemIndex);
				}

				if (currentItemIndex == 0)
					currentItemIndex = items.Count - 1;
				else
					currentItemIndex--;
				currentItem = items [currentItemIndex];
				currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
				currentChildScript.animationProgress = 0f;

				currentChildScript.animationSpeed = 1f*animationSpeed;
				currentChildScript.oneFramePlayback = false;

				if (animateBackground && backgroundObject) {
					backgroundObject.GetComponent<swipeObjectAnimation> ().animationSpeed = 1f*animationSpeed;
					backgroundObject.GetComponent<swipeObjectAnimation> ().oneFramePlayback = false;
				}
			} else if (currentChildScript.animationProgress > s) {
					// Inside the zone the item stays current and only gets a speed sign by side:
					// negative above s, positive below it.
					currentChildScript.animationSpeed = -1f * animationSpeed;
					currentChildScript.oneFramePlayback = false;

				if (animateBackground && backgroundObject) {
					backgroundObject.GetComponent<swipeObjectAnimation> ().animationSpeed = -1f*animationSpeed;
					backgroundObject.GetComponent<swipeObjectAnimation> ().oneFramePlayback = false;
				}
			} else {
				currentChildScript.animationSpeed = 1f * animationSpeed;
				currentChildScript.oneFramePlayback = false;

				if (animateBackground && backgroundObject) {
					backgroundObject.GetComponent<swipeObjectAnimation> ().animationSpeed = 1f*animationSpeed;
					backgroundObject.GetComponent<swipeObjectAnimation> ().oneFramePlayback = false;
				}
			}

		}

		// Runs only if delCounter is still below 2 after the increments above. An example is the
		// first viewAll release that ended above the zone. It drops the last item and restarts at
		// index 0.
		if (viewAll && delCounter < 2 && normalizedFrameIndex >= s + magZone) {
			items.RemoveAt (items.Count - 1);
			currentItemIndex = 0;
		}
	}
	/// <summary>
	/// The offset is measured from this object's pointer start and applied to every linked stack,
	/// negated where reverseMove says so. For example, startFrame 40, offset 12.3 and dragSpeed 1
	/// give frame 52.
	/// </summary>
	private void OnMouseDrag() {
		mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
		float frameOffset = getMouseOffset ();

		for (int i = 0; i < linkedObjects.Count; i++) {
			cos = linkedObjects [i].GetComponent<SwipeStackBehaviour> ();
			cos.mousePos = mousePos;
			float objectOffset = reverseMove [i] ? -frameOffset : frameOffset;
			cos.frameIndex = cos.startFrame + Mathf.RoundToInt (objectOffset * cos.dragSpeed);
			cos.swipeObject ();
		}
	}

	public void swipeObject() {
		normalizedFrameIndex = frameIndex / amountOfFrames;

		// This is set before the range check, so it can receive values outside 0 to 1.
		float backgroundProgress = frameIndex * backgroundAnimationSpeed / amountOfFrames;
		if (animateBackground && backgroundObject)
			backgroundObject.GetComponent<swipeObjectAnimation> ().animationProgress = backgroundProgress;

		// Past the end, for example frame 85 of 80, the old item is parked at progress 1. The
		// previous item, wrapping from 0 to the last, becomes current and frozen. The pointer
		// start moves here, so further dragging counts up from frame 0.
		if (frameIndex > amountOfFrames) {
			startFrame = 0;
			mouseStartPos = mousePos;
			frameIndex = 0f;
			currentChildScript.animationProgress = 1f;

			if (currentItemIndex == 0)
				currentItemIndex = items.Count - 1;
			else
				currentItemIndex--;
			currentItem = items [currentItemIndex];
			currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
			currentChildScript.oneFramePlayback = true;
			stepsCounter++;
			return;
		} else if (frameIndex < 0f) {
			// Below frame 0 the mirror happens: the old item parks at 0, the next item becomes
			// current, and dragging on counts from the last frame.
			startFrame = amountOfFrames;
			mouseStartPos = mousePos;
			frameIndex = 0f;
			currentChildScript.animationProgress = 0f;

			currentItemIndex = (currentItemIndex + 1) % items.Count;
			currentItem = items [currentItemIndex];
			currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
			currentChildScript.oneFramePlayback = true;
			stepsCounter++;
			return;
		}

		// In range, progress is the plain ratio; for example, frame 52 of 80 gives 0.65.
		currentChildScript.animationProgress = frameIndex / amountOfFrames;
	}
}
