/*
 * After the game's end has been reached, shows the expert-mode info box and then the HS portal
 * info box, each only once the fade square is fully clear. Start reads the shown flags and
 * EndReached from PlayerPrefs and finds the boxes in the scene. Update shows the expert-mode box
 * first, enabling expert mode if no choice was ever saved. The portal box waits until
 * expertModeInfoShown is true; this class sets that public field only in Start.
 */
using UnityEngine;

public class InfoAfterEnd : MonoBehaviour {
    MenuBehaviour menuBehaviour;
    Renderer fadeSquareRenderer;

    bool allInfoShown = false;
    [HideInInspector]
    public bool hsPortalInfoShown;
    [HideInInspector]
    public bool expertModeInfoShown;

    [HideInInspector]
    public ExpertModeLevelOnOff expertModeLevelOnOff;

    bool endReached;

    /// <summary>
    /// These are per-load guards, so each box is shown at most once per scene even while its shown
    /// flag stays false.
    /// </summary>
    bool showExpertModeInfo = true;
    bool showHSPortalInfo = true;

    AboutHSPortalBox aboutHSPortalBox;
    AboutExpertModeBox aboutExpertModeBox;


    // Use this for initialization
    void Start() {
        expertModeLevelOnOff = FindObjectOfType<ExpertModeLevelOnOff>();

        menuBehaviour = FindObjectOfType<MenuBehaviour>();
        fadeSquareRenderer = Camera.main.GetComponent<levelFadeIn>().fadeSquare.GetComponent<Renderer>();

        aboutHSPortalBox = FindObjectOfType<AboutHSPortalBox>();
        aboutExpertModeBox = FindObjectOfType<AboutExpertModeBox>();

        // Reaching the bonus map counts as having seen the portal info, so that box is not offered
        // in that case.
        hsPortalInfoShown = (PlayerPrefs.GetInt("HSPortalInfoShown") == 1 || PlayerPrefs.GetInt("BonusMapReached") == 1);
        expertModeInfoShown = PlayerPrefs.GetInt("ExpertModeInfoShown") == 1;

        allInfoShown = hsPortalInfoShown && expertModeInfoShown;

        endReached = PlayerPrefs.GetInt("EndReached") == 1;
    }

    // Update is called once per frame
    void Update() {
        if (!allInfoShown && fadeSquareRenderer.material.color.a == 0 && endReached) {
            if (!expertModeInfoShown && showExpertModeInfo) {
                aboutExpertModeBox.showBox();
                // Expert mode is only turned on when no ExpertMode value exists. An existing
                // choice, whether on or off, is left as it is, and the menu icons and level items
                // are synced only in the new case.
                if (!PlayerPrefs.HasKey("ExpertMode")) { //If ExpertMode PlayerPpref value not set, then set it to 1
                    PlayerPrefs.SetInt("ExpertMode", 1);
                    PlayerPrefs.Save();
                    menuBehaviour.expertModeMenuButton.activeIcon.SetActive(true);
                    menuBehaviour.expertModeMenuButton.inactiveIcon.SetActive(false);
                    expertModeLevelOnOff.itemsSetActive(true);

                }

                showExpertModeInfo = false;

            }

            if (!hsPortalInfoShown && expertModeInfoShown && showHSPortalInfo) {
                aboutHSPortalBox.showBox();
                showHSPortalInfo = false;

            }

            // This is recomputed from the two public flags, so the whole block stops running once
            // both are true.
            allInfoShown = hsPortalInfoShown && expertModeInfoShown;


        }

    }
}
