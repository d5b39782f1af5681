/*
 * Swaps items between two swipe stacks as a circular handle turns from anchor to anchor. Each
 * frame it reads the handle's progress from CircularAnimation and the turning direction from the
 * CircularObjectController's total rotation. It then finds the segment between two anchors and
 * maps progress to a 0–1 value within that segment. Between anchors it plays each stack's change
 * clip at that value; on reaching an anchor it exchanges the two stacks' current items and sets
 * their swipe clips. An optional slave bridge is held disabled while this one is dragged or
 * mid-segment.
 */
using System.Collections.Generic;
using UnityEngine;

public class BridgeBehaviour : MonoBehaviour
{
	private void Start()
	{
		this.anchors = base.GetComponent<CircularAnimation>().anchors;
		this.animScript = base.GetComponent<CircularAnimation>();
		// Starting prevSwapPoint at the handle's start anchor means no swap fires until the
		// nearest stop differs from it.
		this.prevSwapPoint = this.animScript.startAnchor;
		this.circularObjectController = base.GetComponent<CircularObjectController>();
		this.firstStackSSNewBeh = this.firstStack.GetComponent<SwipeStackNewBehaviour>();
		this.secondStackSSNewBeh = this.secondStack.GetComponent<SwipeStackNewBehaviour>();
	}

	private void Update()
	{
		// animationProgress here still holds the previous frame's value, since it is recomputed
		// below; the slave is released only when this bridge is not dragged and rests on an
		// anchor.
		if (!this.mouseDrag && this.animationProgress == 0f && this.slaveBridge)
		{
			this.slaveBridge.disable = false;
		}
		else if (this.slaveBridge)
		{
			this.slaveBridge.disable = true;
		}
		this.parentAnimProgress = this.animScript.animationProgress % 1f;
		// Mathf.Sign returns 1 for zero, so with no rotation since the last anchor crossing the
		// bridge counts as moving forward.
		this.direction = Mathf.Sign(this.circularObjectController.mTotalRotation - this.prevPointRotation);
		this.nextIndex = this.startIndex + ((this.direction > 0f) ? 1 : -1);
		// Wraps at the ends of the anchor list: moving backward from index 0 restarts at the last
		// anchor with progress 1, and moving forward from the last anchor restarts at index 0 with
		// progress 0. With five anchors, backward at index 0 gives start 4 and next 3.
		if (this.direction < 0f && this.startIndex == 0)
		{
			this.startIndex = this.animScript.anchors.Count - 1;
			this.nextIndex = this.startIndex - 1;
			this.parentAnimProgress = 1f;
		}
		else if (this.direction > 0f && this.startIndex == this.animScript.anchors.Count - 1)
		{
			this.startIndex = 0;
			this.nextIndex = this.startIndex + 1;
			this.parentAnimProgress = 0f;
		}
		// Segment-local progress, clamped to 0..1 by InverseLerp; anchors 0.25 and 0.5 with parent
		// progress 0.375 give 0.5.
		this.animationProgress = Mathf.InverseLerp(this.animScript.anchors[this.startIndex], this.animScript.anchors[this.nextIndex], this.parentAnimProgress);
		if (this.direction > 0f)
		{
			// The modulo makes progress drop back near 0 after passing the end, so heading for the
			// last anchor while progress already lies in the first segment means the end was
			// crossed; restart from index 0.
			if (this.nextIndex == this.animScript.anchors.Count - 1 && this.parentAnimProgress >= this.animScript.anchors[0] && this.parentAnimProgress <= this.animScript.anchors[1])
			{
				this.startIndex = 0;
				this.animationProgress = 0f;
				this.swapItemsInStack();
				this.prevPointRotation = this.circularObjectController.mTotalRotation;
			}
			else if (this.parentAnimProgress >= this.animScript.anchors[this.nextIndex])
			{
				this.startIndex = this.nextIndex;
				this.animationProgress = 0f;
				this.swapItemsInStack();
				this.prevPointRotation = this.circularObjectController.mTotalRotation;
			}
		}
		else if (this.nextIndex == 0 && this.parentAnimProgress <= this.animScript.anchors[this.animScript.anchors.Count - 1] && this.parentAnimProgress >= this.animScript.anchors[this.animScript.anchors.Count - 2])
		{
			this.startIndex = this.animScript.anchors.Count - 1;
			this.animationProgress = 0f;
			this.swapItemsInStack();
			this.prevPointRotation = this.circularObjectController.mTotalRotation;
		}
		else if (this.parentAnimProgress <= this.animScript.anchors[this.nextIndex])
		{
			this.startIndex--;
			this.animationProgress = 0f;
			this.swapItemsInStack();
			this.prevPointRotation = this.circularObjectController.mTotalRotation;
		}
		// At an anchor, show swipe clips and stop; change clips are driven only between anchors.
		if (this.animationProgress == 0f || this.animationProgress == 1f)
		{
			this.setDefaultClip();
			return;
		}
		// When disabled, segment tracking above still runs but the stacks' clips are left alone.
		if (this.disable)
		{
			return;
		}
		if (this.direction > 0f)
		{
			this.fsCurrentObj = this.firstStackSSNewBeh.currentItem;
			this.ssCurrentObj = this.secondStackSSNewBeh.currentItem;
			this.firstStackSSNewBeh.currentChildScript.clipName = this.firstStackSSNewBeh.currentItem.name + this.changeAnimSuffix[0];
			this.secondStackSSNewBeh.currentChildScript.clipName = this.secondStackSSNewBeh.currentItem.name + this.changeAnimSuffix[1];
			this.firstStackSSNewBeh.currentChildScript.animationProgress = this.animationProgress;
			this.secondStackSSNewBeh.currentChildScript.animationProgress = this.animationProgress;
			return;
		}
		// Backward motion swaps the suffixes and plays from the end, so segment progress 0.3 shows
		// as 0.7.
		this.fsCurrentObj = this.firstStackSSNewBeh.currentItem;
		this.ssCurrentObj = this.secondStackSSNewBeh.currentItem;
		this.firstStackSSNewBeh.currentChildScript.clipName = this.firstStackSSNewBeh.currentItem.name + this.changeAnimSuffix[1];
		this.secondStackSSNewBeh.currentChildScript.clipName = this.secondStackSSNewBeh.currentItem.name + this.changeAnimSuffix[0];
		this.firstStackSSNewBeh.currentChildScript.animationProgress = 1f - this.animationProgress;
		this.secondStackSSNewBeh.currentChildScript.animationProgress = 1f - this.animationProgress;
	}

	private void OnMouseDown()
	{
		// The last anchor index is treated as index 0, so pressing there starts from the first
		// segment.
		this.startIndex = ((this.animScript.nearestIndex == this.animScript.anchors.Count - 1) ? 0 : this.animScript.nearestIndex);
		this.prevSwapPoint = this.startIndex;
		// Direction on the following frames is the sign of the controller's total rotation
		// compared with zero.
		this.prevPointRotation = 0f;
	}

	private void OnMouseDrag()
	{
		// mouseDrag stays true until OnMouseUp, and Update keeps the slave disabled meanwhile.
		this.mouseDrag = true;
		if (this.slaveBridge)
		{
			this.slaveBridge.disable = true;
		}
	}

	private void OnMouseUp()
	{
		this.mouseDrag = false;
	}

	/// <summary>
	/// Exchanges the two stacks' current items once per stop: each stack's entry at
	/// currentItemIndex, its currentItem and its currentChildScript are replaced with the other
	/// stack's.
	/// </summary>
	private void swapItemsInStack()
	{
		if (this.disable)
		{
			return;
		}
		// The last anchor index counts as stop 0, as in OnMouseDown; a stop equal to the last one
		// swapped at is ignored, so crossing the same anchor back and forth does not swap again.
		int nearestStop = (this.animScript.nearestIndex == this.animScript.anchors.Count - 1) ? 0 : this.animScript.nearestIndex;
		if (this.prevSwapPoint == nearestStop)
		{
			return;
		}
		this.prevSwapPoint = nearestStop;
		// Both current items are read before either stack is written, so each stack receives the
		// other's original item.
		this.fsCurrentObj = this.firstStackSSNewBeh.currentItem;
		this.ssCurrentObj = this.secondStackSSNewBeh.currentItem;
		this.firstStackSSNewBeh.items[this.firstStackSSNewBeh.currentItemIndex] = this.ssCurrentObj;
		this.firstStackSSNewBeh.currentItem = this.ssCurrentObj;
		this.firstStackSSNewBeh.currentChildScript = this.firstStackSSNewBeh.currentItem.GetComponent<swipeObjectAnimation>();
		this.secondStackSSNewBeh.items[this.secondStackSSNewBeh.currentItemIndex] = this.fsCurrentObj;
		this.secondStackSSNewBeh.currentItem = this.fsCurrentObj;
		this.secondStackSSNewBeh.currentChildScript = this.secondStackSSNewBeh.currentItem.GetComponent<swipeObjectAnimation>();
	}

	/// <summary>
	/// Puts both stacks on their swipe clips. Progress is set to 0.5 only when neither stack was
	/// already on its swipe clip, so resting at an anchor does not reset it every frame.
	/// </summary>
	private void setDefaultClip()
	{
		if (this.disable)
		{
			return;
		}
		bool resetProgress = true;
		if (this.firstStackSSNewBeh.currentChildScript.clipName == this.firstStackSSNewBeh.currentItem.name + this.swipeAnimSuffix[0] || this.secondStackSSNewBeh.currentChildScript.clipName == this.secondStackSSNewBeh.currentItem.name + this.swipeAnimSuffix[1])
		{
			resetProgress = false;
		}
		this.firstStackSSNewBeh.currentChildScript.clipName = this.firstStackSSNewBeh.currentItem.name + this.swipeAnimSuffix[0];
		this.secondStackSSNewBeh.currentChildScript.clipName = this.secondStackSSNewBeh.currentItem.name + this.swipeAnimSuffix[1];
		if (!resetProgress)
		{
			return;
		}
		this.firstStackSSNewBeh.currentChildScript.animationProgress = 0.5f;
		this.secondStackSSNewBeh.currentChildScript.animationProgress = 0.5f;
	}

	public GameObject firstStack;

	public GameObject secondStack;

	/// <summary>
	/// Index 0 serves the first stack and 1 the second; each is appended to the current item's name
	/// to form a clip name.
	/// </summary>
	public string[] swipeAnimSuffix;

	/// <summary>
	/// Used in the same order as swipeAnimSuffix when moving forward and in the opposite order when
	/// moving backward.
	/// </summary>
	public string[] changeAnimSuffix;

	private GameObject fsCurrentObj;

	private GameObject ssCurrentObj;

	public float parentAnimProgress;

	public float animationProgress;

	public List<float> anchors;

	public float direction;

	public int startIndex;

	public int nextIndex;

	public CircularAnimation animScript;

	/// <summary>
	/// Controller rotation at the last anchor crossing; direction is the sign of the rotation since
	/// then.
	/// </summary>
	public float prevPointRotation;

	public int prevSwapPoint;

	public BridgeBehaviour slaveBridge;

	/// <summary>
	/// Set from outside (by BridgeChain or a master bridge); blocks swaps and clip changes but not
	/// segment tracking.
	/// </summary>
	public bool disable;

	public bool mouseDrag;

	private SwipeStackNewBehaviour firstStackSSNewBeh;

	private SwipeStackNewBehaviour secondStackSSNewBeh;

	private CircularObjectController circularObjectController;
}
