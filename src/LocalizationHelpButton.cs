/*
 * When a tap is released, this plays the menu button sound and a light iOS haptic if those
 * settings are on, then sets the tutorial box's FadeAndColliderSwitch to active. Start must run
 * first, because it caches both components that OnMouseUp uses.
 */
using UnityEngine;

public class LocalizationHelpButton : MonoBehaviour
{

	public GameObject LocalizationTutorialBox;
	private FadeAndColliderSwitch LocalizationTutorialBoxFACS;
	public GameObject menuController;
	private MenuBehaviour menuBehaviourScript;

	// Start is called before the first frame update
	void Start()
	{
		LocalizationTutorialBoxFACS = LocalizationTutorialBox.GetComponent<FadeAndColliderSwitch>();
		if (menuController) { menuBehaviourScript = menuController.GetComponent<MenuBehaviour>(); }
	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnMouseUp()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so sound and haptics stay off until the
		// setting is saved as 1.
		if (PlayerPrefs.GetInt("SoundEnabled") == 1)
		{
			menuController.GetComponent<AudioSource>().PlayOneShot(menuBehaviourScript.singleButtonSound, menuBehaviourScript.buttonSoundVol);
		}
		if (PlayerPrefs.GetInt("HapticEnabled") == 1) { iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight); }

		// This only raises the flag, and nothing in this class clears it.
		LocalizationTutorialBoxFACS.isActive = true;
	}

	void OnMouseDown()
	{

	}

}
