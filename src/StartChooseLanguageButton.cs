/*
 * Drives the start-screen language buttons, which confirm in two steps: the first tap on a Main or
 * English button selects it and deselects the other listed buttons, and a second tap applies the
 * language through LanguageAutoDetection. Update mirrors each Main or English button's pressed
 * state on its back object every frame. An Others button gives only the haptic feedback when
 * tapped.
 */
using UnityEngine;

public class StartChooseLanguageButton : MonoBehaviour
{
    public enum StartChooseLanguageButtonType
    {
        Main = 0,
        English = 1,
        Others = 2
    }

    public StartChooseLanguageButtonType type;

    /// <summary>
    /// Selection state, set on the first tap and shown through the back object.
    /// </summary>
    public bool pressed = false;

    public GameObject back;

    LanguageAutoDetection languageAutoDetection;

    void Start()
    {

        languageAutoDetection = Camera.main.GetComponent<LanguageAutoDetection>();

    }

    // Update is called once per frame
    void Update()
    {  

        // Others buttons are left out, so their back object is never toggled here.
        if (type != StartChooseLanguageButtonType.Others) {

            back.SetActive(pressed);

        }


    }

    void OnMouseDown() {

    }

    void OnMouseUp() {

        // The haptic feedback plays only when the camera carries a LanguageAutoDetection
        // component.
        if (languageAutoDetection) {

            languageAutoDetection.languageMenu.menuBehaviour.SoundHapticFeedback("ImpactLight");

        }

        switch(type) {

            case StartChooseLanguageButtonType.Main:

            if (pressed == false) {

                // Clears every other listed button, so of those buttons only this one stays
                // selected.
                foreach (var button in languageAutoDetection.buttons) {

                    if (button != this) {

                        button.pressed = false;

                    }

                }

                pressed = true;

            } else {

                // On the second tap, the title lines are set up, then the title and the menu both
                // switch to the detected language.
                languageAutoDetection.setTitleLines();
                languageAutoDetection.loadTitlePart(languageAutoDetection.language);

                languageAutoDetection.languageMenu.ChangeLanguage(languageAutoDetection.language);
            }
            
            break;





            case StartChooseLanguageButtonType.English:

            if (pressed == false) {

                foreach (var button in languageAutoDetection.buttons) {

                    if (button != this) {

                        button.pressed = false;

                    }

                }

                pressed = true;

            } else {
                // Forces English for the menu, while the title part is loaded for the system
                // language.
                languageAutoDetection.language = "EN";

                languageAutoDetection.loadTitlePart(languageAutoDetection.getSystemLanguage());

                languageAutoDetection.languageMenu.ChangeLanguage("EN");
            }
            
            break;

        }

    }

}
