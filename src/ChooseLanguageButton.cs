/*
 * A button in a language menu: shows its background while pressed, and when released unpressed it
 * clears every other button, asks the menu to change language and plays light haptic feedback.
 */
using UnityEngine;

public class ChooseLanguageButton : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		// On the first frame, pressed is read from the saved language preference, so the stored
		// choice appears selected.
		if (this.initialization)
		{
			this.pressed = (this.language == PlayerPrefs.GetString("language"));
			this.initialization = false;
		}
		this.back.SetActive(this.pressed);
	}

	private void OnMouseDown()
	{
	}

	private void OnMouseUp()
	{
		if (!this.pressed)
		{
			foreach (GameObject button in this.languageMenuScript.buttons)
			{
				if (button.GetComponent<ChooseLanguageButton>() != this)
				{
					button.GetComponent<ChooseLanguageButton>().pressed = false;
				}
			}
			this.languageMenuScript.ChangeLanguage(this.language);
			this.languageMenuScript.menuBehaviour.SoundHapticFeedback("ImpactLight");
		}
		// Set even when already pressed, so a repeat press changes nothing.
		this.pressed = true;
	}

	public string language;

	public bool pressed;

	public GameObject label;

	public GameObject back;

	public LanguageMenu languageMenuScript;

	private bool initialization = true;
}
