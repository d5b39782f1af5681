/*
 * Plays an Animator clip by position rather than time: the animator's speed is zeroed, and each
 * frame the clip is posed at animationProgress, a 0 to 1 value. While oneFramePlayback is true the
 * value is only displayed, so other code such as SwipeStack can set it. When it is false, Update
 * advances the value by animationSpeed per second and freezes again on reaching 0, 1 or, with
 * moveToSide off, stopPoint. The same progress also feeds localLevelProgress, click sounds and
 * haptics, and reveals an object that starts hidden once it reaches an end.
 */
using System.Collections.Generic;
using UnityEngine;


public class swipeObjectAnimation : MonoBehaviour
{

	[HideInInspector]
	public bool oneFramePlayback = true;

	[HideInInspector]
	public Animator animator; // контролер анимации

	[HideInInspector]
	public float animationProgress;
    float prevAnimProgress;
    public float mouseDownAnimProgress;
    [HideInInspector]
    public float animationSpeed = 1; // скорость анимации (направление)

    public bool isGoal;
    public float localLevelProgress;
    private float levelProgressResult;

	public float stopPoint = 0.5f; // точка в анимации которая является его нейтральной рабочей позицией, в которую он по дефолту должен вернуться
	public bool activeOnStart = true; // активна ли анимация сразу или же её нужно сначала раскрыть как мираж появления объекта
	public float animOffset;
	public bool playSound = true;
	public AudioClip wheelClickSound; // клип звука который сопровождает механику самого анимационного объекта будь то движение игрового объекта или скриптов
	public float soundFrequency = 4; // частота раздачи звуков (по мере скорости работы скрипта)
	public float soundTrigger; // тригер по которому обрабатывается частота раздачи звуков
	public string clipName; // имя анимационных клипов связанных с текущим анимационным компонентом

    public bool bridgeMode;

    public List<string> goalClips = new List<string>();

    public List<float> goalPoints = new List<float>();

    public bool moveToSide = true;

    public AlphaControl[] partsAlphaControls;

    public float soundTimer = 0;
	public float hapticTimer = 0;
	private float soundTimerTreshold = 0.06f;
	private float hapticTimerTreshold = 0.4f; // вибросигналы

	private float hapticTrigger;

    void Start()
	{
		animator = GetComponent<Animator>();
		// Speed 0 keeps the animator from advancing on its own, so the pose always matches the
		// normalized time passed to Play.
		animator.speed = 0;

		// A null or empty clipName (a blank inspector field) falls back to state hash 0 on layer 0.
		if (!string.IsNullOrEmpty(clipName))
		{
			animator.Play(clipName, 0, animationProgress);
		}
		else
		{
			animator.Play(0, 0, animationProgress);
		}

		if (GetComponentInChildren<Renderer>())
			GetComponentInChildren<Renderer>().enabled = activeOnStart;

		// Goals register with the level progress only once visible; hidden ones register when
		// Update reveals them.
		if (isGoal)
			if (activeOnStart)
				Camera.main.GetComponent<LevelMainProgress>().progressObjects.Add(gameObject);
	}

    private void Update()
    {
        // Measures progress toward the goal point listed for this clip. With goal 0.5, progress
        // 0.25 or 0.75 gives 0.5 and 0.5 gives 1. With goal 0, progress 0.5 gives 0 and 0 gives 1,
        // and InverseLerp clamps anything above 0.5 to 0. Goal points other than 0, 0.5 or 1 leave
        // the previous result unchanged.
        if (bridgeMode)
        {
            for (int i = 0; i < goalClips.Count; i++)
            {
                if (goalClips[i] == clipName)
                {
                    if (goalPoints[i] == 0.5f)
                    {
                        if (animationProgress <= 0.5f)
                            levelProgressResult = Mathf.InverseLerp(0f, 0.5f, animationProgress);
                        else levelProgressResult = Mathf.InverseLerp(1f, 0.5f, animationProgress);
                    }
                    else if (goalPoints[i] == 0f)
                    {
                        levelProgressResult = Mathf.InverseLerp(0.5f, 0f, animationProgress);
                    }
                    else if (goalPoints[i] == 1f)
                    {
                        levelProgressResult = Mathf.InverseLerp(0.5f, 1f, animationProgress);
                    }
                }
            }
        }
		else
		{
			// Without bridgeMode the result is a triangle peaking at progress 0.5: 0.25 gives 0.5,
			// 0.75 gives 1.5 folded to 0.5, and 1 gives 2, mapped to 0.
			levelProgressResult = animationProgress * 2;
			if (levelProgressResult > 1.0f && levelProgressResult < 2.0f)
			{
				levelProgressResult = 1.0f - (levelProgressResult % 1.0f);
			}
			if (levelProgressResult == 2) levelProgressResult = 0f;
		}
        localLevelProgress = Mathf.Clamp01(levelProgressResult);

        if (oneFramePlayback)
        {
            if (!string.IsNullOrEmpty(clipName))
                animator.Play(clipName, 0, animationProgress);
            else
                animator.Play(0, 0, animationProgress);
        }
        else
        {
            //-------------------------------------------------------------

            animationProgress += Time.deltaTime * animationSpeed; // плавное воспроизведение

            // Clamping at an end freezes the item, which is what ends free playback after a swipe.
            if (animationProgress < 0)
            {
                animationProgress = 0;
                oneFramePlayback = true;
            }

            if (animationProgress > 1)
            {
                animationProgress = 1;
                oneFramePlayback = true;
            }

            // With moveToSide off, progress snaps to stopPoint once within two frames' worth of
            // movement, checked on either side whatever the direction. With stopPoint 0.5, speed 1
            // and a 0.016 s frame, the window is 0.032, so 0.52 snaps.
            if (!moveToSide && animationProgress > stopPoint && animationProgress - stopPoint < Mathf.Abs(Time.deltaTime * animationSpeed * 2))
            {
                animationProgress = stopPoint;
                oneFramePlayback = true;
                if (PlayerPrefs.GetInt("HapticEnabled") == 1 && playSound && GetComponent<AudioSource>() && !GetComponent<AudioSource>().mute && wheelClickSound)
                    HapticTrigger(1);
            }
            else if (!moveToSide && animationProgress < stopPoint && stopPoint - animationProgress < Mathf.Abs(Time.deltaTime * animationSpeed * 2))
            {
                animationProgress = stopPoint;
                oneFramePlayback = true;
                if (PlayerPrefs.GetInt("HapticEnabled") == 1 && playSound && GetComponent<AudioSource>() && !GetComponent<AudioSource>().mute && wheelClickSound)
                    HapticTrigger(1);
            }
            //--------------------------------------------------------------
            if (!string.IsNullOrEmpty(clipName))
                animator.Play(clipName, 0, animationProgress);
            else
                animator.Play(0, 0, animationProgress);

        }

        soundTimer += Time.deltaTime;
        // Movement is scaled by 5000 times the frame time. A change of 0.02 over a 0.016 s frame
        // adds 1.6, so with soundFrequency 4 a click needs about three such frames and at least
        // 0.06 s since the last one. Resting on stopPoint never clicks.
        soundTrigger += (prevAnimProgress - animationProgress) * 5000f * Time.deltaTime;

        if (Mathf.Abs(soundTrigger) > soundFrequency && soundTimer >= soundTimerTreshold && animationProgress != stopPoint)
        {
            soundTrigger = 0;
            soundTimer = 0;
            if (PlayerPrefs.GetInt("SoundEnabled") == 1 && GetComponent<AudioSource>() && wheelClickSound)
                GetComponent<AudioSource>().PlayOneShot(wheelClickSound, 0.5f);
        }

        hapticTimer += Time.deltaTime;
        // Haptics use the same accumulation and threshold but need at least 0.4 s between pulses.
        hapticTrigger += (prevAnimProgress - animationProgress) * 5000f * Time.deltaTime;

        if (Mathf.Abs(hapticTrigger) > soundFrequency && hapticTimer >= hapticTimerTreshold && animationProgress != stopPoint)
        {
            hapticTrigger = 0;
            hapticTimer = 0;
            if (PlayerPrefs.GetInt("HapticEnabled") == 1 && GetComponent<AudioSource>() && !GetComponent<AudioSource>().mute && wheelClickSound)
                HapticTrigger(0);
        }

        // Must come after both triggers so the next frame measures only its own change.
        prevAnimProgress = animationProgress;

        if (!activeOnStart)
        {
            // Exact 0 or 1 comes from the clamping above, so a hidden object appears when free
            // playback reaches an end.
            if (animationProgress == 0 || animationProgress == 1)
            {
                activeOnStart = true;
                if (GetComponentInChildren<Renderer>())
                    GetComponentInChildren<Renderer>().enabled = activeOnStart;

                if (isGoal)
                    Camera.main.GetComponent<LevelMainProgress>().progressObjects.Add(gameObject);
            }
        }
	}

	/// <summary>
	/// Maps 0 to a selection change, 1 to 3 to light, medium and heavy impacts, and 4 to success;
	/// other values trigger nothing.
	/// </summary>
	void HapticTrigger(int type = 0)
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
}
