/*
 * Rotates items around any number of swipe stacks as a circular handle moves between anchors.
 * Segment tracking against the CircularAnimation anchors and the CircularObjectController rotation
 * works as in BridgeBehaviour, without a slave bridge or disable flag. On each anchor crossing,
 * every stack's current item moves one stack along, forward or backward by turning direction.
 * Between anchors each stack plays a change clip named from item, stack and direction suffix. At
 * anchors each stack gets its swipe clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class BridgeBehaviour4 : MonoBehaviour
{
	private void Start()
	{
		this.anchors = base.GetComponent<CircularAnimation>().anchors;
		this.animScript = base.GetComponent<CircularAnimation>();
		// Each entry in stacks needs a SwipeStackNewBehaviour; scripts are cached in the same
		// order.
		this.stacksSSBehScripts = new SwipeStackNewBehaviour[this.stacks.Length];
		for (int i = 0; i < this.stacks.Length; i++)
		{
			this.stacksSSBehScripts[i] = this.stacks[i].GetComponent<SwipeStackNewBehaviour>();
		}
		// Scratch array with one slot per stack, reused by Update and swapItemsInStack; its length
		// sets the stack count in both.
		this.stackCurrentObj = new GameObject[this.stacks.Length];
		this.stackCurrObjScripts = new SwipeStackNewBehaviour[this.stacks.Length];
		this.prevSwapPoint = this.animScript.startAnchor;
		this.circularObjectController = base.GetComponent<CircularObjectController>();
	}

	private void Update()
	{
		this.parentAnimProgress = this.animScript.animationProgress % 1f;
		// Sign is 1 for zero change, so no rotation since the last crossing counts as forward.
		this.direction = Mathf.Sign(this.circularObjectController.mTotalRotation - this.prevPointRotation);
		this.nextIndex = this.startIndex + ((this.direction > 0f) ? 1 : -1);
		// Wraps at the list ends: backward from index 0 restarts at the last anchor with progress
		// 1, forward from the last restarts at 0 with progress 0.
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
		this.animationProgress = Mathf.InverseLerp(this.animScript.anchors[this.startIndex], this.animScript.anchors[this.nextIndex], this.parentAnimProgress);
		if (this.direction > 0f)
		{
			// After the end is crossed the modulo drops progress into the first segment; this is
			// detected and restarts from index 0.
			if (this.nextIndex == this.animScript.anchors.Count - 1 && this.parentAnimProgress >= this.animScript.anchors[0] && this.parentAnimProgress <= this.animScript.anchors[1])
			{
				this.startIndex = 0;
				this.animationProgress = 0f;
				this.swapItemsInStack();
				this.prevPointRotation = this.circularObjectController.mTotalRotation;
			}
			else if (this.parentAnimProgress >= this.animScript.anchors[this.nextIndex])
			{
				// Zeroing progress on a crossing makes the check below apply the swipe clips this
				// frame.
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
		if (this.animationProgress == 0f || this.animationProgress == 1f)
		{
			this.setDefaultClip();
			return;
		}
		for (int i = 0; i < this.stackCurrentObj.Length; i++)
		{
			this.stackCurrentObj[i] = this.stacksSSBehScripts[i].currentItem;
			// Clip name is item name, an underscore, stack name and the direction suffix; item
			// "Cup" in stack "Left" moving forward with suffix "Pos" gives "Cup_LeftPos". Progress
			// is not reversed for backward motion.
			this.stacksSSBehScripts[i].currentChildScript.clipName = this.stacksSSBehScripts[i].currentItem.name + "_" + this.stacks[i].name + ((this.direction > 0f) ? this.animPosChangeSuffix : this.animNegChangeSuffix);
			this.stacksSSBehScripts[i].currentChildScript.animationProgress = this.animationProgress;
		}
	}

	/// <summary>
	/// Moves every stack's current item to a neighbouring stack, at most once per stop.
	/// </summary>
	private void swapItemsInStack()
	{
		// The last anchor counts as stop 0; repeating the previous stop does nothing.
		int nearestStop = (this.animScript.nearestIndex == this.animScript.anchors.Count - 1) ? 0 : this.animScript.nearestIndex;
		if (this.prevSwapPoint == nearestStop)
		{
			return;
		}
		this.prevSwapPoint = nearestStop;
		for (int i = 0; i < this.stackCurrentObj.Length; i++)
		{
			// All current items are captured before any stack is written, so the shift does not
			// read already-moved items.
			this.stackCurrentObj[i] = this.stacksSSBehScripts[i].items[this.stacksSSBehScripts[i].currentItemIndex];
		}
		// Forward: stack i+1 receives stack i's item and stack 0 receives the last stack's item;
		// A, B, C becomes C, A, B.
		if (this.direction > 0f)
		{
			for (int i = 0; i < this.stackCurrentObj.Length; i++)
			{
				if (i + 1 == this.stackCurrentObj.Length)
				{
					this.stacksSSBehScripts[0].items[this.stacksSSBehScripts[0].currentItemIndex] = this.stackCurrentObj[this.stackCurrentObj.Length - 1];
					this.stacksSSBehScripts[0].currentItem = this.stackCurrentObj[this.stackCurrentObj.Length - 1];
					this.stacksSSBehScripts[0].currentChildScript = this.stacksSSBehScripts[0].currentItem.GetComponent<swipeObjectAnimation>();
					return;
				}
				this.stacksSSBehScripts[i + 1].items[this.stacksSSBehScripts[i + 1].currentItemIndex] = this.stackCurrentObj[i];
				this.stacksSSBehScripts[i + 1].currentItem = this.stackCurrentObj[i];
				this.stacksSSBehScripts[i + 1].currentChildScript = this.stacksSSBehScripts[i + 1].currentItem.GetComponent<swipeObjectAnimation>();
			}
			return;
		}
		// Backward: stack i-1 receives stack i's item and the last stack receives stack 0's item;
		// A, B, C becomes B, C, A.
		for (int i = this.stackCurrentObj.Length - 1; i >= 0; i--)
		{
			if (i == 0)
			{
				this.stacksSSBehScripts[this.stackCurrentObj.Length - 1].items[this.stacksSSBehScripts[this.stackCurrentObj.Length - 1].currentItemIndex] = this.stackCurrentObj[0];
				this.stacksSSBehScripts[this.stackCurrentObj.Length - 1].currentItem = this.stackCurrentObj[0];
				this.stacksSSBehScripts[this.stackCurrentObj.Length - 1].currentChildScript = this.stacksSSBehScripts[this.stackCurrentObj.Length - 1].currentItem.GetComponent<swipeObjectAnimation>();
				return;
			}
			this.stacksSSBehScripts[i - 1].items[this.stacksSSBehScripts[i - 1].currentItemIndex] = this.stackCurrentObj[i];
			this.stacksSSBehScripts[i - 1].currentItem = this.stackCurrentObj[i];
			this.stacksSSBehScripts[i - 1].currentChildScript = this.stacksSSBehScripts[i - 1].currentItem.GetComponent<swipeObjectAnimation>();
		}
	}

	/// <summary>
	/// Gives each stack its swipe clip and sets progress 0.5. At the first stack already on its
	/// swipe clip, that stack is renamed and the loop stops, so later stacks are left unchanged.
	/// </summary>
	private void setDefaultClip()
	{
		bool resetProgress = true;
		for (int i = 0; i < this.stackCurrentObj.Length; i++)
		{
			if (this.stacksSSBehScripts[i].currentChildScript.clipName == this.stacksSSBehScripts[i].currentItem.name + "_" + this.stacks[i].name + this.swipeAnimSuffix)
			{
				resetProgress = false;
			}
			this.stacksSSBehScripts[i].currentChildScript.clipName = this.stacksSSBehScripts[i].currentItem.name + "_" + this.stacks[i].name + this.swipeAnimSuffix;
			if (!resetProgress)
			{
				break;
			}
			this.stacksSSBehScripts[i].currentChildScript.animationProgress = 0.5f;
		}
	}

	private void OnMouseDown()
	{
		// Last anchor index maps to 0; prevSwapPoint matches so no swap fires at the starting
		// stop.
		this.startIndex = ((this.animScript.nearestIndex == this.animScript.anchors.Count - 1) ? 0 : this.animScript.nearestIndex);
		this.prevSwapPoint = this.startIndex;
		this.prevPointRotation = 0f;
	}

	public GameObject[] stacks;

	private SwipeStackNewBehaviour[] stacksSSBehScripts;

	public GameObject[] stackCurrentObj;

	private SwipeStackNewBehaviour[] stackCurrObjScripts;

	/// <summary>
	/// Appended to clip names while turning forward; animNegChangeSuffix while turning backward.
	/// </summary>
	public string animPosChangeSuffix;

	public string animNegChangeSuffix;

	public string swipeAnimSuffix;

	public float parentAnimProgress;

	public float animationProgress;

	public List<float> anchors;

	public float direction;

	public int startIndex;

	public int nextIndex;

	public CircularAnimation animScript;

	public float prevPointRotation;

	public int prevSwapPoint;

	private CircularObjectController circularObjectController;
}
