/*
 * Holds a handle's animation progress and drives an Animator with it each frame while the
 * Animator's own speed stays zero. Progress steps toward the anchor at nearestIndex and snaps onto
 * it when close, with a light haptic pulse. Progress changes also accumulate into sound and haptic
 * triggers that tick while moving. Progress is mapped to localLevelProgress, a 0–1 value. The
 * bridge scripts read animationProgress, anchors, nearestIndex and startAnchor from here.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircularAnimation : MonoBehaviour
{
	private void Start()
	{
		// Speed 0 stops the Animator advancing itself, so only the normalized time passed to Play
		// moves it.
		this.animationProgress = this.anchors[this.startAnchor];
		this.animator = base.GetComponent<Animator>();
		this.animator.speed = 0f;
		if (this.defaultClip)
		{
			this.animator.Play(0, 0, this.animationProgress);
		}
		else
		{
			this.clipID = Animator.StringToHash(this.clipName);
			this.animator.Play(this.clipID, 0, this.animationProgress);
		}
		// The external handle's Animator is frozen the same way and kept at the same progress.
		if (this.externalHandle)
		{
			this.externalHandle.GetComponent<Animator>().speed = 0f;
			this.externalHandle.GetComponent<Animator>().Play(0, 0, this.animationProgress);
		}
	}

	private void Update()
	{
		this.betweenPoints = false;
		// nearestIndex is never changed in this class; the target anchor comes from whatever sets
		// it.
		this.animationEndKey = this.anchors[this.nearestIndex];
		// Stepping runs only while oneFramePlayback is false; snapping sets it true, and nothing
		// in this class clears it.
		if (!this.oneFramePlayback && this.animationProgress != this.animationEndKey)
		{
			// Direction comes from animDirection, not from where the anchor lies, so progress
			// moves the same way on either side of it.
			this.animationProgress += Time.deltaTime * this.animDirection * this.animationSpeed;
			// Snaps when within twice one frame's step of the anchor on either side; at speed 1
			// and 0.02 s frames the window is 0.04, so 0.53 snaps to 0.5.
			if (this.animationProgress > this.animationEndKey && this.animationProgress - this.animationEndKey < Mathf.Abs(Time.deltaTime * this.animationSpeed * 2f))
			{
				this.animationProgress = this.animationEndKey;
				this.oneFramePlayback = true;
				if (PlayerPrefs.GetInt("HapticEnabled") == 1)
				{
					if (base.GetComponent<AudioSource>() && !base.GetComponent<AudioSource>().mute && this.wheelClickSound)
					{
						this.HapticTrigger(1);
					}
				}
			}
			else if (this.animationProgress < this.animationEndKey && this.animationEndKey - this.animationProgress < Mathf.Abs(Time.deltaTime * this.animationSpeed * 2f))
			{
				this.animationProgress = this.animationEndKey;
				this.oneFramePlayback = true;
				if (PlayerPrefs.GetInt("HapticEnabled") == 1)
				{
					if (base.GetComponent<AudioSource>() && !base.GetComponent<AudioSource>().mute && this.wheelClickSound)
					{
						this.HapticTrigger(1);
					}
				}
			}
		}
		// True whenever progress is not resting on the target anchor.
		this.betweenPoints = (this.animationProgress != this.anchors[this.nearestIndex]);
		if (this.defaultClip)
		{
			this.animator.Play(0, 0, this.animationProgress);
		}
		else
		{
			this.clipID = Animator.StringToHash(this.clipName);
			this.animator.Play(this.clipID, 0, this.animationProgress);
		}
		// The external handle is mirrored only while this object's Collider2D is enabled.
		if (this.externalHandle && base.GetComponent<Collider2D>().enabled)
		{
			this.externalHandle.GetComponent<Animator>().Play(0, 0, this.animationProgress);
		}
		this.soundTimer += Time.deltaTime;
		// Adds progress change times 5000 times deltaTime; a 0.01 move in a 0.016 s frame adds
		// 0.8, so about five such frames pass the threshold of 4. Opposite moves cancel.
		this.soundTrigger += (this.prevAnimProgress - this.animationProgress) * 5000f * Time.deltaTime;
		// A click also needs 0.06 s since the last one and progress not at the target anchor.
		if (Mathf.Abs(this.soundTrigger) > this.soundFrequency && this.soundTimer >= this.soundTimerTreshold && this.animationProgress != this.animationEndKey)
		{
			this.soundTrigger = 0f;
			this.soundTimer = 0f;
			if (PlayerPrefs.GetInt("SoundEnabled") == 1)
			{
				if (base.GetComponent<AudioSource>() && this.wheelClickSound)
				{
					base.GetComponent<AudioSource>().PlayOneShot(this.wheelClickSound, 0.5f);
				}
			}
		}
		this.hapticTimer += Time.deltaTime;
		this.hapticTrigger += (this.prevAnimProgress - this.animationProgress) * 5000f * Time.deltaTime;
		// Same rule as the sound, but at least 0.1 s apart and with a SelectionChange pulse.
		if (Mathf.Abs(this.hapticTrigger) > this.soundFrequency && this.hapticTimer >= this.hapticTimerTreshold && this.animationProgress != this.animationEndKey)
		{
			this.hapticTrigger = 0f;
			this.hapticTimer = 0f;
			if (PlayerPrefs.GetInt("HapticEnabled") == 1)
			{
				if (base.GetComponent<AudioSource>() && !base.GetComponent<AudioSource>().mute && this.wheelClickSound)
				{
					this.HapticTrigger(0);
				}
			}
		}
		// Stored for next frame's change.
		this.prevAnimProgress = this.animationProgress;
		if (this.goalAtZero)
		{
			// With the goal at 0/1, both ends give 1; below 0.5 the value falls toward 0 at
			// progressEndPoint, above it rises from progressStartPoint to 1. With progressEndPoint
			// 0.25, progress 0.125 gives 0.5.
			if (this.animationProgress == 0f || this.animationProgress == 1f)
			{
				this.localLevelProgress = 1f;
			}
			else if (this.animationProgress < 0.5f)
			{
				this.localLevelProgress = 1f - Mathf.InverseLerp(0f, this.progressEndPoint, this.animationProgress);
			}
			else
			{
				this.localLevelProgress = Mathf.InverseLerp(this.progressStartPoint, 1f, this.animationProgress);
			}
		}
		else
		{
			// Otherwise the value runs 0 to 2 between the two points and folds back: above 1
			// becomes 1 minus its fraction, 2 becomes 0. With points 0 and 1, progress 0.75 gives
			// 1.5, then 0.5.
			this.localLevelProgress = this.roundFloat(Mathf.InverseLerp(this.progressStartPoint, this.progressEndPoint, this.animationProgress) * 2f, 2);
			if (this.localLevelProgress > 1f && this.localLevelProgress < 2f)
			{
				this.localLevelProgress = 1f - this.localLevelProgress % 1f;
			}
			if (this.localLevelProgress == 2f)
			{
				this.localLevelProgress = 0f;
			}
		}
		this.prevProgressIsMoreThenEndKey = this.progressIsMoreThenEndKey;
	}

	private float roundFloat(float data, int digits = 0)
	{
		// Rounds to the given decimal places; 1.234 with 2 digits gives round(123.4)/100 = 1.23.
		return Mathf.Round(data * Mathf.Pow(10f, digits)) / Mathf.Pow(10f, digits);
	}

	private float getFrame(float progress)
	{
		return Mathf.RoundToInt(progress * this.amountOfFrames);
	}

	/// <summary>
	/// Maps 0 to SelectionChange, 1–3 to light, medium and heavy impacts and 4 to Success; other
	/// values do nothing.
	/// </summary>
	private void HapticTrigger(int type = 0)
	{
		if (type == 0)
		{
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
		}
		if (type == 1)
		{
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		}
		if (type == 2)
		{
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
		}
		if (type == 3)
		{
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
		}
		if (type == 4)
		{
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);
		}
	}

	public bool goalAtZero;

	public float progressStartPoint;

	public float progressEndPoint;

	/// <summary>
	/// Normalized animation times of the stops, indexed by startAnchor and nearestIndex.
	/// </summary>
	public List<float> anchors = new List<float>();

	public int startAnchor;

	public float progressCounter;

	public float amountOfFrames;

	public float animationProgress;

	private float prevAnimProgress;

	public float animProgressOnMouseDown;

	[HideInInspector]
	public Animator animator;

	public GameObject externalHandle;

	public bool defaultClip = true;

	public string clipName;

	private int clipID;

	public float localLevelProgress;

	public int nearestIndex;

	public int mouseDownIndex;

	[HideInInspector]
	public bool oneFramePlayback = true;

	public bool betweenPoints;

	public float animDirection = 1f;

	public float animationSpeed = 1f;

	public AudioClip wheelClickSound;

	public float soundTrigger;

	private bool progressIsMoreThenEndKey;

	private bool prevProgressIsMoreThenEndKey;

	public float soundTimer;

	public float hapticTimer;

	private float hapticTrigger;

	/// <summary>
	/// Threshold on the absolute sound and haptic accumulators.
	/// </summary>
	private float soundFrequency = 4f;

	private float soundTimerTreshold = 0.06f;

	private float hapticTimerTreshold = 0.1f;

	private float animationEndKey;
}
