/*
 * Shows a path object as unlocked when its PlayerPrefs key is positive. If it is the saved current
 * path and a change flag is pending, it also starts a sequenced fade and clears the flag. An
 * optional unlock fader follows the key, or is shown whenever "levelsUnlocked" is positive.
 */
using UnityEngine;

public class PathBehaviour : MonoBehaviour
{
	public string key;
	bool keyState = false;

	public FadeAndColliderSwitch unlockLevelFader;
	FadeSequence this_fadeSequence;
	public float faderSpeed = 0.8f;
	public float faderDealy = 0.6f;

	void Start()
	{
		this_fadeSequence = GetComponent<FadeSequence>();
		// The sequence settings are zeroed so that the animated reveal only runs when setParams
		// enables it for the current path.
		this_fadeSequence.sequence = false;
		this_fadeSequence.speed = 0;
		this_fadeSequence.interval = 0;
		keyState = PlayerPrefs.GetInt(key) > 0 ? true : false;
		setParams();
	}

	void Update()
	{
		
	}

	public void setParams()
	{
		if(PlayerPrefs.GetString("currentPath") != "")
		{
			if(name == PlayerPrefs.GetString("currentPath"))
			{
				if(PlayerPrefs.GetInt("changePathBool") > 0 ? true : false)
				{
					this_fadeSequence.setObjectsColor();
					this_fadeSequence.sequence = true;
					this_fadeSequence.speed = 0.2f;
					this_fadeSequence.interval = 0.15f;
					if(unlockLevelFader && PlayerPrefs.GetInt("levelsUnlocked") != 1)
					{
						unlockLevelFader.speed = faderSpeed;
						unlockLevelFader.deferredStart = true;
						unlockLevelFader.deferredDelay = faderDealy;
					}
					// Clearing the flag makes the reveal play once per path change.
					PlayerPrefs.SetInt("changePathBool",0); // время выключить
				}
			}
		}
		
		this_fadeSequence.isActive = keyState;

		if(unlockLevelFader)
		{
			unlockLevelFader.isActive = keyState;
		}
		if((PlayerPrefs.GetInt("levelsUnlocked") > 0 ? true : false) && unlockLevelFader)
		{
			unlockLevelFader.isActive = true;
		}
	}
}
