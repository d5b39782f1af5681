/*
DESCRIPTION: This script plays animation only 1 frame, this frame is managed via script
			If you want, you can set up animation clip, then run it and i'll go till stop line(point). 
			In reverse mode, animation plays to start point line. Also you can add timer, so animation starts after delayed time.
			Take attention: this feature works only with single animation clip, if you want play another sequence frame, set up clip name. 
			If clip name is NULL, then first clip plays in animation controller.
*/

using UnityEngine;

/// <summary>
/// Sets the Animator's normalized time every frame instead of letting it play freely.
/// </summary>
public class OneFramePlaybackController : MonoBehaviour
{	
	public bool reverseMode = false;
	public bool loopMode = false;
	public Animator animator;
	public string clipName = null;
	public bool playOnStart = false;
	public float animationProgress = 0f;
	public bool oneFramePlayback = true;
	public float animationSpeed = 1f;
	public float endPoint = 1f;
	float prevAnimationProgress;
	public float startPoint = 0f;
	float timer = 0f;
	bool useTimer = false;
	public float timerThreshold = 0f;
	public float clipLenght = 0f;

	void Start()
	{
		animator = GetComponent<Animator>();
		// The first clip's length is used until playPart finds a named clip.
		clipLenght = animator.runtimeAnimatorController.animationClips[0].length;
	}
	
	
	void Update()
	{
		// While the delay runs, animationProgress is frozen.
		if(timerThreshold > 0)
		{
			useTimer = true;
		}
		if(useTimer)
		{
			timer += Time.deltaTime;
		}
		if(timer > timerThreshold)
		{
			timer = timerThreshold = 0;
			useTimer = false;
		}
		
		if(!oneFramePlayback && !useTimer)
		{
			// Progress is in normalized time. For a 2 s clip at speed 1 and 60 fps, each frame
			// adds about 0.0083.
			animationProgress += Time.deltaTime * animationSpeed * (!reverseMode ? 1 : -1) / clipLenght;
			startPoint = Mathf.Clamp01(startPoint);
			endPoint = Mathf.Clamp01(endPoint);
			// Without looping, progress stops at the bound and returns to one-frame mode. With
			// looping, it wraps to the opposite bound, in either direction.
			if(animationProgress < (startPoint))
			{
				if(!loopMode)
				{
					animationProgress = startPoint;
					oneFramePlayback = true;
				}
				else
				{
					animationProgress = endPoint;
				}
			}
			else if(animationProgress > endPoint)
			{
				if(!loopMode)
				{
					animationProgress = endPoint;
					oneFramePlayback = true;
				}
				else
				{
					animationProgress = startPoint;
				}
			}
		}
		
		// Play is called every frame, holding the animator at animationProgress even while idle.
		if(clipName != null)
		{
			animator.Play(clipName, 0, animationProgress);
		}
		else
		{
			animator.Play(0, 0, animationProgress);
		}
	}
	/** 
	 * START (0-1f) -- animation start point (for example: normal - 0.1f, reverse end - 0.9f)
	 * END (0-1f) -- animation stop point (for example: normal - 0.9f, reverse - 0.1f)
	 */
	public void playPart(float start = 0f, float end = 1f, bool reverse = false, bool loop = false, float delayedStart = 0f, string clip = null)
	{
		// Reverse playback starts from end and runs toward start.
		animationProgress = !reverse ? start : end;
		if(clip != null)
		{
			// If no clip has this name, clipLenght keeps its previous value.
			for(int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++)
			{
				if(animator.runtimeAnimatorController.animationClips[i].name == clip)
				{
					clipLenght = animator.runtimeAnimatorController.animationClips[i].length;
					break;
				}
			}
		}
		startPoint = start;
		endPoint = end;
		reverseMode = reverse;
		loopMode = loop;
		clipName = clip;
		oneFramePlayback = false;
		if(delayedStart > 0)
		{
			timerThreshold = delayedStart;
			useTimer = true;
			timer = 0;
		}
	}
}
