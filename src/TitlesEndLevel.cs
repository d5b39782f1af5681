/*
 * Wires localization at Start. Then, on every frame once the level reports completion, it shows
 * the second text, switches the expert-mode menu button to its active icon and stores the
 * expert-mode preference.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TitlesEndLevel : MonoBehaviour
{
    public GameObject secondText;
    FadeAndColliderSwitch secondTextFACS;

    levelComplitedIndication levelComplitedIndication;

    void Start()
    {
        levelComplitedIndication = GetComponent<levelComplitedIndication>();
        secondTextFACS = secondText.GetComponent<FadeAndColliderSwitch>();
        
        GetComponent<singleMultiLocalization>().languageMenu = FindObjectOfType<LanguageMenu>();
        GetComponent<singleMultiLocalization>().LoadLocalization();
    }

    void Update()
    {
        if (levelComplitedIndication.levelCompleted)
        {
            secondText.GetComponent<FadeAndColliderSwitch>().isActive = true;
            
            ExpertModeMenuButton menuButton = FindObjectOfType<ExpertModeMenuButton>();

            if (menuButton)
            {
                menuButton.activeIcon.SetActive(true);
                menuButton.inactiveIcon.SetActive(false);
            }

            // Written only when the key is missing, so an existing value, including 0, is kept.
            if (!PlayerPrefs.HasKey("ExpertMode"))
            {
                PlayerPrefs.SetInt("ExpertMode",1);
                PlayerPrefs.Save();
            };

        }
    }

}
