/*
 * Toggles the stored ExpertMode value on click, saves it and swaps the two icons. The first time
 * expert mode turns on, it shows the about box unless ExpertModeInfoShown is 1. It then passes the
 * new state to any ExpertModeLevelOnOff and levelComplitedIndication in the scene. Pressing the
 * button plays haptic feedback through the MenuBehaviour found in Start.
 */
using UnityEngine;

public class ExpertModeMenuButton : MonoBehaviour {
	public GameObject activeIcon;
	public GameObject inactiveIcon;

	private MenuBehaviour menuBehaviour;
	public AboutExpertModeBox aboutExpertModeBox;

	private void Start() {
		menuBehaviour = FindObjectOfType<MenuBehaviour>();

		Init();
	}

	public void Init() {
		activeIcon.SetActive((PlayerPrefs.GetInt("ExpertMode") > 0) ? true : false);
		inactiveIcon.SetActive(!activeIcon.activeSelf);
	}

	void OnMouseUp () {
		// switch the mode when the button is pressed
		PlayerPrefs.SetInt("ExpertMode", PlayerPrefs.GetInt("ExpertMode") > 0 ? 0 : 1);
		PlayerPrefs.Save();

        activeIcon.SetActive((PlayerPrefs.GetInt("ExpertMode") > 0) ? true : false);
		inactiveIcon.SetActive(!activeIcon.activeSelf);

		if(activeIcon.activeSelf && PlayerPrefs.GetInt("ExpertModeInfoShown") != 1) {
			aboutExpertModeBox.showBox();
		}

		// inside level (for one mode or another) // just called from the script
		ExpertModeLevelOnOff eMScript = FindObjectOfType<ExpertModeLevelOnOff>();
		if(eMScript) eMScript.itemsSetActive(activeIcon.activeSelf);

		levelComplitedIndication lCompScript = FindObjectOfType<levelComplitedIndication>();
		if(lCompScript) lCompScript.ExpertModeSetActive(activeIcon.activeSelf);
	}

	void OnMouseDown() {
		menuBehaviour.SoundHapticFeedback("ImpactHeavy");
	}
}
