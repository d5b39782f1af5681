/*
 * Fades an AudioSource's volume down to zero or up to defaultVolume in fixed steps of fadeSpeed.
 * The sound and music toggles found in Start, plus the muted flag, choose the direction. Update
 * re-derives fadeIn and fadeOut from those toggles every frame, then steps the volume unless a
 * delay set by Mute is still counting. StopMusic fades out and stops the source. PlayMusic starts
 * from silence and fades in. Start must run before Update, which reads both toggle references
 * unchecked.
 */
using UnityEngine;

public class MusicBehaviour : MonoBehaviour
{
	private AudioSource aSource;
	public bool fadeOut;
	public bool fadeIn;
	public float defaultVolume;
	public bool stopMusic;
	public bool muted;
	public float fadeSpeed = 0.01f;
	public bool useSourceVolume = true;
    private bool firstInit = true;
    public bool isMusic = true;
    private SoundMenuButton soundMenuButton;
    private MusicMenuButton musicMenuButton;

	void Start()
	{
		aSource = GetComponent<AudioSource>();

		if(useSourceVolume)
        {
            // The source's starting volume replaces the inspector value and becomes the fade-in
            // ceiling.
            defaultVolume = aSource.volume;
        }
        soundMenuButton = FindObjectOfType<SoundMenuButton>();
        musicMenuButton = FindObjectOfType<MusicMenuButton>();
	}
	
	float timer = 0f;
	float timerThreshold = 0f;

	void Update()
	{
        if(soundMenuButton.soundEnabled && !muted)
        {
            if(isMusic)
            {
                if(musicMenuButton.musicEnabled)
                {
                    fadeIn = true;
                }
                else
                {
                    fadeOut = true;
                }
            }
            else
            {
                fadeIn = true;
            }
            
        }
        else
        {
            fadeOut = true;
        }
        // A positive delay counts up until it is exceeded, then both values reset to zero, which
        // lets volume steps resume.
        if(timerThreshold > 0)
        {
            timer += Time.deltaTime;
        }
        if(timer > timerThreshold)
        {
            timer = timerThreshold = 0;
        }
        if(timer == 0)
        {
            if(fadeOut)
            {
                aSource.volume -= fadeSpeed;
                if(aSource.volume == 0)
                {
                    fadeOut = false;
                }
            }
            else if(fadeIn && soundMenuButton.soundEnabled)
            {
                if(isMusic)
                {
                    if(musicMenuButton.musicEnabled)
                    {
                        // Clamping makes the last step land exactly on defaultVolume, so the
                        // equality check can end the fade; e.g. 0.5 is reached after 50 steps of
                        // 0.01.
                        aSource.volume = Mathf.Clamp(aSource.volume + fadeSpeed, 0f, defaultVolume);
                        if(aSource.volume == defaultVolume)
                        {
                            fadeIn = false;
                        }
                    }
                }
                else
                {
                    aSource.volume = Mathf.Clamp(aSource.volume + fadeSpeed, 0f, defaultVolume);
                    if(aSource.volume == defaultVolume)
                    {
                        fadeIn = false;
                    }
                }
            }
            // Stopping waits for silence, then restores defaultVolume so a later Play is audible.
            if(stopMusic && aSource.volume == 0)
            {
                aSource.Stop();
                aSource.volume = defaultVolume;
                stopMusic = false;
            }
        }
	}

	public void StopMusic()
	{
		fadeOut = true;
		stopMusic = true;
	}
	public void PlayMusic()
	{
		aSource.volume = 0f;
		stopMusic = false;
		fadeIn = true;
		aSource.Play();
	}

	/// <summary>
	/// A delay of zero leaves any running delay untouched; a positive one postpones volume steps by
	/// that many seconds.
	/// </summary>
	public void Mute(bool condition, float fadespeed = 0.01f, float delay = 0.0f)
	{
		muted = condition;
		fadeOut = condition;
		fadeIn = !condition;
		fadeSpeed = fadespeed;
        if(delay > 0)
        {
            timerThreshold = delay;
        }
	}
}
