/*
 * Scrubs a stack of items by turning the pointer around colliderPivot, rather than by its
 * straight-line travel. While the button is held over this object, Update accumulates the signed
 * angle swept. OnMouseDrag scales that total by mouseMultiplier into a frame offset for this stack
 * and each linked stack, and swipeObject steps items at either end of the frame range. On release,
 * OnMouseUp decides whether the gesture was a fast swipe, and finishSwipe then advances, retreats
 * or settles each stack. LevelMainProgress.moves grows when the item changes during a hold, or
 * once at release if it changed but the hold counted none. A press while the current item is still
 * animating is ignored for the whole gesture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;


public class SwipeStackNewBehaviour : MonoBehaviour {
	public float 					backgroundAnimationSpeed = 1f;
	public GameObject 				backgroundObject;
	public bool 					animateBackground;
	public List<GameObject> 		items = new List<GameObject>();
	/// <summary>
	/// Divisor that turns a frame offset into a progress offset for animOffset; for example, 16
	/// frames over 160 is 0.1.
	/// </summary>
	public float					oldMouseMultiplier = 160;
	public int 						amountOfFrames = 60;
	public bool 					reverseThis;
	[HideInInspector]
	public bool 					reverseMovement;
	public float 					dragSpeed = 1f;
	public float 					animationSpeed = 1f;
	public float 					startAnimPosition = 0.5f;
	private SwipeStackNewBehaviour 	anotherObjectScript;
	public int						currentItemIndex;
	public GameObject				currentItem;
	[HideInInspector]
	public swipeObjectAnimation 	currentChildScript;
	public List<GameObject> 		linkedObjects 		= new List<GameObject>();
	public List<bool> 				reverseMove 		= new List<bool>();
	public float					centerMagZone		= 0.1f;
	private SwipeStackNewBehaviour 	cos;
	/// <summary>
	/// Frames per degree of mTotalRotation. Clockwise turns give positive degrees, so with -0.4 a
	/// 50 degree clockwise turn means -20 frames.
	/// </summary>
	public float					mouseMultiplier		= -0.4f;


	private Vector3 				mouseStartPos;
	private Vector3 				mousePos;
	private int 					startFrame;
	private float 					frameIndex;
	public float 					normalizedFrameIndex;
	private float 					levelProgress;
	private float 					mouseLastSpeed;
	private Camera 					mainCamera;
	private MainCameraScript 		mainCameraScript;
	public float 					localLevelProgress;
	public int 						stepsCounter;
	private int prevCurrentItemIndex;
	private int mDownItemIndex;
	public bool 					delAfterStep;
	public bool 					viewAll;
	private int 					delCounter;
	/// <summary>
	/// Signed degrees turned around the pivot since the press or since the last item step.
	/// </summary>
	public float 					mTotalRotation;


	public bool 					autoPivot;
	/// <summary>
	/// The point that the pointer angle is measured around, compared with ScreenToWorldPoint
	/// output. With autoPivot set, it is copied each frame from an enabled Collider2D's offset.
	/// </summary>
	public Vector2 					colliderPivot;
	private float 					mouseDownAngle;
	private float 					timeStamp;
	public float 					mouseOffset;
	public bool 					fastSwipe;


	[HideInInspector]
	public bool mouseDown;
	/// <summary>
	/// Fast swipe limits: at most this many unscaled seconds from press to release, together with
	/// more than fSwipeMinDist frames of offset.
	/// </summary>
	public float fSwipeTime =			0.5f;
	public float fSwipeMinDist =		5f;
	private LevelMainProgress 		levelMainProgress;
	private swipeObjectAnimation 	backGroundSwipeObjectAnimation;
	/// <summary>
	/// Set when Update has already counted a move for this hold, and cleared at release.
	/// </summary>
	private bool					movesIncreased;

	private float 					prevMouseOffset;
	private float 					levelProgressResult;
	/// <summary>
	/// True when the press landed while the current item was still playing, in which case the
	/// gesture is ignored.
	/// </summary>
	public bool						currObjectAnimOnMouseDown;
	public bool						fastSwipeOnAnim;


	private void Awake() {
		
	}

	void Start () {
		levelMainProgress = Camera.main.GetComponent<LevelMainProgress>();
		// Start reads backgroundObject and items[0] directly, so both must be set.
		backGroundSwipeObjectAnimation = backgroundObject.GetComponent<swipeObjectAnimation> ();
		linkedObjects.Insert(0, this.gameObject);
		reverseMove.Insert(0, reverseThis);
		startFrame = amountOfFrames / 2;
		currentItemIndex = 0;
		currentItem = items [currentItemIndex];
		currentChildScript = currentItem.GetComponent<swipeObjectAnimation> ();
		currentChildScript.animationProgress = startAnimPosition;
	}
		

	void Update () {
		
		// When several enabled Collider2D components exist, the last one's offset wins.
		if (autoPivot)
			foreach (Collider2D collider in GetComponents<Collider2D> ()) {
				if (collider.enabled)
					colliderPivot = collider.offset;
			}          
		
		Vector2 wheelPivot = new Vector2(colliderPivot.x, colliderPivot.y);
		if (Input.GetButton("Fire1") && mouseDown)
		{
			Vector2 mousePosFar = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			// Get Angle in Degrees
			float mouseAngle = Vector2.Angle(Vector2.up,  mousePosFar - wheelPivot);
			// Vector2.Angle gives 0 to 180 on either side of up, so points left of the pivot are
			// mirrored to 180 to 360. This makes the angle a clockwise bearing from up; for
			// example, straight left reads 270.
			if (mousePosFar.x < wheelPivot.x)
			{
				mouseAngle = 360-mouseAngle;
			}
			// A fresh press resets the gesture: the start time for the fast-swipe test, the net
			// steps, the accumulated rotation and the reference angle.
			if (Input.GetButtonDown("Fire1"))
			{
				timeStamp = Time.unscaledTime;
				stepsCounter = 0;
				mTotalRotation = 0;
				mouseDownAngle = mouseAngle;
			}
			// The change since the last frame is wrapped into -180 to 180, so crossing up counts
			// the short way. For example, 350 then 10 gives -340, corrected to +20.
			float angle = mouseAngle - mouseDownAngle;
			if (angle > 180)
				angle -= 360;
			if (angle < -180)
				angle += 360;
			mTotalRotation += angle;
			mouseDownAngle = mouseAngle;
			// prevCurrentItemIndex is refreshed every frame, so this adds a move for each frame of
			// the hold in which the index just changed.
			if (prevCurrentItemIndex != currentItemIndex) {
				levelMainProgress.moves++;
				movesIncreased = true;
			}
		}

		prevCurrentItemIndex = currentItemIndex;
	}

	private void OnMouseDown() {
		mouseDown = true;

		// Only a press on a frozen item starts a gesture; drag and release return early on the
		// same flag.
		currObjectAnimOnMouseDown = !currentChildScript.oneFramePlayback;
		if (currObjectAnimOnMouseDown)
			return;
		for (int i = 0; i < linkedObjects.Count; i++) {
			cos = linkedObjects [i].GetComponent<SwipeStackNewBehaviour> ();
			cos.currObjectAnimOnMouseDown = !cos.currentChildScript.oneFramePlayback;
			cos.fastSwipe = false;
			// Remembers the press-time progress of every item in this stack. OnMouseDrag builds
			// animOffset on the current item's stored value.
			for (int k = 0; k < items.Count; k++) {
				swipeObjectAnimation sOASubBehaviour = items[k].GetComponent<swipeObjectAnimation> ();
				sOASubBehaviour.mouseDownAnimProgress = sOASubBehaviour.animationProgress;
			}
			cos.currentChildScript.oneFramePlayback = true;
			cos.mouseStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
			cos.startFrame = Mathf.RoundToInt (cos.currentChildScript.animationProgress * cos.amountOfFrames);
			if (backgroundObject.GetComponent<AudioSource> () && !backgroundObject.GetComponent<AudioSource> ().enabled) {
				backgroundObject.GetComponent<AudioSource> ().enabled = true;
			}
		}

		mDownItemIndex = currentItemIndex;
	}

	private void OnMouseUp() {
		mouseDown = false;
		if (currObjectAnimOnMouseDown)
			return;

		// With the defaults, a release after 0.3 s with an offset of -8 is a fast swipe, while one
		// after 0.6 s is not.
		fastSwipe = (Time.unscaledTime - timeStamp < fSwipeTime) && (Mathf.Abs (mouseOffset) > fSwipeMinDist);
		fastSwipeOnAnim = fastSwipe && currObjectAnimOnMouseDown;
		for (int i = 0; i < linkedObjects.Count; i++) {
			cos = linkedObjects [i].GetComponent<SwipeStackNewBehaviour> ();
			cos.fastSwipe = fastSwipe;
			cos.stepsCounter = stepsCounter;
			cos.finishSwipe ();
		}

		// If the item changed between press and release but Update counted no move during the
		// hold, one move is added here.
		if (currentItemIndex != mDownItemIndex && !movesIncreased)
			levelMainProgress.moves++;
		movesIncreased = false;
	}
	public void finishSwipe() {
		float s = currentChildScript.stopPoint;

		if (viewAll && delCounter < 2) {
			if (normalizedFrameIndex <= s - centerMagZone) {
				if (delCounter == 0) {
					items.RemoveAt (0);
					items.RemoveAt (items.Count - 1);
					currentItemIndex--;
				} else {
					items.RemoveAt (items.Count - 1);
				}
			} else if (normalizedFrameIndex >= s + centerMagZone) {
				if (delCounter == 0) {
					items.RemoveAt (0);
				} else {
					items.RemoveAt (1);
				}
			}
			delCounter++;
		}

		if (currentChildScript.animationProgress != currentChildScript.stopPoint) {
			// && binds tighter than ||, so a fast swipe with a negative offset always takes this
			// branch. A slower release needs progress at or below s - centerMagZone and a net step
			// count of zero.
			if ((fastSwipe && mouseOffset < 0f) || (currentChildScript.animationProgress <= s - centerMagZone) && stepsCounter == 0) {				
				// After net steps during the drag, only a fast swipe reaches this point. The
				// current item restarts from progress 1 with negative speed, and the index stays
				// put. With no steps, the item is marked moveToSide and the next item takes over.
				currentChildScript.moveToSide = stepsCounter == 0 ? true : false;
				if (stepsCounter != 0)
					currentChildScript.animationProgress = 1f;
				currentChildScript.animationSpeed = -1f*animationSpeed;
				currentChildScript.oneFramePlayback = false;

				// The index wraps back first, so the +1 below lands on the item after the removed
				// one. For example, [A,B,C] at A becomes [B,C] with index 1, then 0, which is B.
				if (delAfterStep) {
					delCounter++;
					delAfterStep = false;
					items.RemoveAt (currentItemIndex);
					if (currentItemIndex == 0)
						currentItemIndex = items.Count - 1;
					else
						currentItemIndex--;
				}
				if (stepsCounter == 0) {
					currentItemIndex = (currentItemIndex + 1) % items.Count;
					currentItem = items [currentItemIndex];
					currentChildScript = currentItem.GetComponent<swipeObjectAnimation> ();
					currentChildScript.animationProgress = 1f;
					currentChildScript.animationSpeed = -1f*animationSpeed;
					currentChildScript.oneFramePlayback = false;
					currentChildScript.moveToSide = false;
				}
				if (animateBackground && backgroundObject) {
					backgroundObject.GetComponent<swipeObjectAnimation> ().animationSpeed = -1f*backgroundAnimationSpeed;
					backgroundObject.GetComponent<swipeObjectAnimation> ().oneFramePlayback = false;
				}
			} else if ((fastSwipe && mouseOffset > 0f) || (currentChildScript.animationProgress >= s + centerMagZone) && stepsCounter == 0) {
				// This mirrors the branch above with progress 0, positive speed and the previous
				// item, wrapping from index 0 to the last.
				currentChildScript.moveToSide = stepsCounter == 0 ? true : false;
				if (stepsCounter != 0)
					currentChildScript.animationProgress = 0f;
				currentChildScript.animationSpeed = 1f*animationSpeed;
				currentChildScript.oneFramePlayback = false;

				if (delAfterStep) {
					delCounter++;
					delAfterStep = false;
					items.RemoveAt (currentItemIndex);
				}
				if (stepsCounter == 0) {
					if (currentItemIndex == 0)
						currentItemIndex = items.Count - 1;
					else
						currentItemIndex--;
					currentItem = items [currentItemIndex];
					currentChildScript = currentItem.GetComponent<swipeObjectAnimation> ();
					currentChildScript.animationProgress = 0f;
					currentChildScript.animationSpeed = 1f*animationSpeed;
					currentChildScript.oneFramePlayback = false;
					currentChildScript.moveToSide = false;
				}
				if (animateBackground && backgroundObject) {
					backgroundObject.GetComponent<swipeObjectAnimation> ().animationSpeed = 1f*backgroundAnimationSpeed;
					backgroundObject.GetComponent<swipeObjectAnimation> ().oneFramePlayback = false;
				}
			} else if (currentChildScript.animationProgress > s) {
				// Inside the zone without a fast swipe, the same item gets a speed sign by side:
				// negative above s, positive below it. Its moveToSide is cleared.
				if (!fastSwipe) {
					currentChildScript.animationSpeed = -1f * animationSpeed;
					currentChildScript.moveToSide = false;
					currentChildScript.oneFramePlayback = false;

					if (animateBackground && backgroundObject) {
						backgroundObject.GetComponent<swipeObjectAnimation> ().animationSpeed = -1f * backgroundAnimationSpeed;
						backgroundObject.GetComponent<swipeObjectAnimation> ().oneFramePlayback = false;
						backgroundObject.GetComponent<swipeObjectAnimation> ().moveToSide = false;
					}
				}
			}
			else {
				if (!fastSwipe) {
					currentChildScript.animationSpeed = 1f * animationSpeed;
					currentChildScript.moveToSide = false;
					currentChildScript.oneFramePlayback = false;

					if (animateBackground && backgroundObject) {
						backgroundObject.GetComponent<swipeObjectAnimation> ().animationSpeed = 1f * backgroundAnimationSpeed;
						backgroundObject.GetComponent<swipeObjectAnimation> ().oneFramePlayback = false;
						backgroundObject.GetComponent<swipeObjectAnimation> ().moveToSide = false;
					}
				}
			}
		}

		// Runs only if delCounter is still below 2 after the increments above, for example on the
		// first trimmed release that ended above the zone.
		if (viewAll && delCounter < 2 && normalizedFrameIndex >= s + centerMagZone) {
			items.RemoveAt (items.Count - 1);
			currentItemIndex = 0;
		}

		prevMouseOffset = mouseOffset;
	}

	private void playAllClips() {
		for (int j = 0; j < linkedObjects.Count; j++) {
			for (int i = 0; i < linkedObjects[j].GetComponent<SwipeStackNewBehaviour>().items.Count; i++) {
				linkedObjects[j].GetComponent<SwipeStackNewBehaviour>().items[i].GetComponent<swipeObjectAnimation> ().oneFramePlayback = false;
			}
		}
	}

	private void OnMouseDrag() {
		mouseDown = true;
		if (currObjectAnimOnMouseDown)
			return;
		mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
		// The offset comes from the rotation accumulated in Update, not from pointer travel.
		mouseOffset = mTotalRotation * mouseMultiplier;

		for (int i = 0; i < linkedObjects.Count; i++) {
			cos = linkedObjects [i].GetComponent<SwipeStackNewBehaviour> ();
			cos.mouseOffset = reverseMove [i] ? -mouseOffset : mouseOffset;
			cos.frameIndex = cos.startFrame + Mathf.RoundToInt (cos.mouseOffset * cos.dragSpeed);
			// animOffset is the press-time progress plus the offset in progress units, rounded to
			// 4 places; for example, 0.5 + 16 * 1 / 160 = 0.6.
			cos.currentChildScript.animOffset = roundFloat(currentChildScript.mouseDownAnimProgress + cos.mouseOffset * cos.dragSpeed / oldMouseMultiplier, 4);
			cos.swipeObject ();
		}
	}

	public void swipeObject() {
		normalizedFrameIndex = frameIndex / amountOfFrames;


		float backgroundProgress = roundFloat(frameIndex * backgroundAnimationSpeed / amountOfFrames, 4);
		if (animateBackground && backgroundObject)
			backgroundObject.GetComponent<swipeObjectAnimation> ().animationProgress = backgroundProgress;
		
		// Steps are held back while fastSwipe is set; OnMouseDown clears it, so a flick of an
		// earlier gesture holds back no step. Resetting mTotalRotation restarts the offset from
		// the new startFrame.
		if (frameIndex > amountOfFrames && !fastSwipe ) {
			// For example, with 60 frames, startFrame 30 and offset 31 give 61. The old item parks
			// at progress 1, and the previous item, wrapping from 0 to the last, becomes current
			// and frozen, with dragging continuing from frame 0.
			startFrame = 0;
			mTotalRotation = 0f;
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
		} else if (frameIndex < 0f && !fastSwipe) {
			startFrame = amountOfFrames;
			mTotalRotation = 0f;
			currentChildScript.animationProgress = 0f;

			currentItemIndex = (currentItemIndex + 1) % items.Count;
			currentItem = items [currentItemIndex];
			currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
			currentChildScript.oneFramePlayback = true;
			// Steps are counted net here, so one step each way leaves 0, which finishSwipe treats
			// as no step taken.
			stepsCounter--;
			return;
		}

		currentChildScript.animationProgress = roundFloat(frameIndex / amountOfFrames , 4);
	}

	/// <summary>
	/// Rounds to the given number of decimal places; for example, 0.123456 at 4 gives
	/// round(1234.56) / 10000 = 0.1235.
	/// </summary>
	private float roundFloat(float data, int digits = 0) {
		return Mathf.Round(data * Mathf.Pow(10, digits)) / Mathf.Pow(10, digits);
	}
}
