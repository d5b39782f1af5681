/*
 * Gives each menu button its action, picked by `type` in the inspector: OnMouseUp dispatches on
 * it, and most branches play feedback through SoundHapticFeedback first. Scene changes are
 * deferred: Map, RestartLevel and RestartGameOk store a target in levelName, start the main
 * camera's levelFadeIn and raise loadScane, and Update then waits for the fade square to become
 * fully opaque before closing the menu and loading that scene. ResetProgress and RestartGameOk
 * clear hidden story part flags and PlayerPrefs, keeping only chosen keys. RestartGame opens a
 * confirmation dialog whose Ok and Cancel buttons are further instances of this script, and
 * LateUpdate lets Escape cancel it. Start must run first, because most handlers use the cached
 * menuBehaviourScript.
 */
using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class MenuButtons : MonoBehaviour // Custom button script from whom menu buttons interact with menuController.
{
    public ButtonType type; // Button TYPE. >>MANUAL>> Checked in inspector.
    public enum ButtonType // Possible option.
    {
        Map,
        RestartLevel,
        ResetProgress,
        RestartGame,
        RestartGameOk,
        RestartGameCancel,
        HiddenStory
    };

    public GameObject menuController;
    public HiddenStoryBehaviour hiddenStoryScript; // Connected hidden story.
    public GameObject music;

    public GameObject newGameDialogBox; // >MANUAL.
    FadeAndColliderSwitch newGameDialogBoxFACS;

    /// <summary>
    /// Raised by the Map, RestartLevel and RestartGameOk handlers and cleared by Update once the
    /// scene in levelName has been loaded.
    /// </summary>
    bool loadScane;
    string levelName;
    bool hsButtonPresssedFirstTime = true;
    HiddenStoryLevelWord[] hsParts;
    MenuBehaviour menuBehaviourScript;

    /// <summary>
    /// Public so other scripts can reach it, but hidden from the inspector.
    /// </summary>
    [HideInInspector]
    public bool hsTutorialIsVisible = false;

    bool loadMap;

    void Start()
    {
        //Для тестов
        if (PlayerPrefs.GetString("currentMap") == "")
        {
            // GetString returns an empty string for a missing key, so a first run gets "ParkMap";
            // the Map button later loads whatever this key holds.
            PlayerPrefs.SetString("currentMap", "ParkMap");
        }

        // Only buttons with these references assigned cache the components; handlers that use
        // menuBehaviourScript or newGameDialogBoxFACS need them set.
        if (menuController)
            menuBehaviourScript = menuController.GetComponent<MenuBehaviour>();

        if (newGameDialogBox)
            newGameDialogBoxFACS = newGameDialogBox.GetComponent<FadeAndColliderSwitch>();
    }

    void Update()
    {
        // Checked every frame, and the load happens on the first frame the alpha equals exactly 1;
        // until then loadScane stays raised.
        if (loadScane && Camera.main.GetComponent<levelFadeIn>().fadeSquare.GetComponent<Renderer>().material.color.a == 1) // Waiting for fade-out animation.
        {
            // Only a container at exactly x 0 is shifted 17 units left before CloseMenu(true); at
            // any other x it is left where it is.
            if (menuBehaviourScript.menuContainer.transform.position.x == 0) // Now level is x  -16.97 or + 16.97
                menuBehaviourScript.menuContainer.transform.Translate(new Vector3(-17, 0, 0)); // So, setting menu active needs to avoid mistakes.

            menuBehaviourScript.CloseMenu(true);

            // levelName was set by the handler that raised loadScane, so this loads the map, the
            // same level or "Title".
            SceneManager.LoadScene(levelName);
            loadScane = false;
        }
    }

    void LateUpdate() // Close new game confirmation dialog box on ESC pressed.
    {
        // Only the Cancel button of the dialog listens, so one Escape press is handled once even
        // when many buttons carry this script.
        switch (type)
        {
            case ButtonType.RestartGameCancel:
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Escape does nothing while the dialog is hidden; when it is shown, this
                    // undoes what the RestartGame branch did, like pressing Cancel.
                    if (newGameDialogBoxFACS.isActive)
                    {
                        SoundHapticFeedback();
                        newGameDialogBoxFACS.isActive = false;
                        menuBehaviourScript.closeButton.GetComponent<Collider2D>().enabled = true;
                    }
                }
                break;
            default:
                break;
        }
    }

    void SoundHapticFeedback() // Plays sound and perform vibration.
    {
        // GetInt returns 0 for a missing key, so sound stays off until the setting has been stored
        // as 1.
        if (PlayerPrefs.GetInt("SoundEnabled") == 1) // Sound playing.
        {
            menuController.GetComponent<AudioSource>().PlayOneShot(menuBehaviourScript.singleButtonSound, menuBehaviourScript.buttonSoundVol);
        }

        // Vibration doing.
        if (type == ButtonType.HiddenStory)
        {
            // Sound is decided separately above; this only picks the vibration type.
            if (PlayerPrefs.GetInt("HapticEnabled") == 1) // Activate strong Haptic Feedback if HiddenStory button is pressed.
            {
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Warning);
            }

            // Returning here means the HiddenStory button never also gets the light impact below.
            return;
        }

        if (PlayerPrefs.GetInt("HapticEnabled") == 1) // Activate light Haptic Feedback if another button is pressed.
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        }
    }

    /// <summary>
    /// Unity calls this when the mouse or touch is released over the collider it went down on.
    /// </summary>
    void OnMouseUp() // Button use.
    {
        switch (type)
        {
            case ButtonType.Map:
                #region На карте меню должно закрываться
                // If the active scene's name is one of the map keys, the Map button does nothing
                // at all, not even sound.
                foreach (string item in menuBehaviourScript.mapKeys)
                {
                    if (SceneManager.GetActiveScene().name == item)
                    {
                        return;
                    }
                }
                #endregion

                SoundHapticFeedback();

                // A camera without levelComplitedIndication gives 0, and the value is stored under
                // "mapStartPoint" for whichever scene reads it.
                float mapStartPoint = Camera.main.GetComponent<levelComplitedIndication>() ? Camera.main.GetComponent<levelComplitedIndication>().mapStartPoint : 0;
                PlayerPrefs.SetFloat("mapStartPoint", mapStartPoint);

                levelName = PlayerPrefs.GetString("currentMap");
                Camera.main.GetComponent<levelFadeIn>().isActive = true; // Instead of fading in scane - fading out level, till square opacity goes to 1/(then level will be loaded).


                #region Аналитика
                if (SceneManager.GetActiveScene().name == "LastBird")
                {
                    // Coming from the LastBird scene, the hidden story camera is moved instantly
                    // to 1 when the current map is "ParkMap" and to 7 for any other map.
                    hiddenStoryScript.hsCameraController.InstantMove(PlayerPrefs.GetString("currentMap") == "ParkMap" ? 1 : 7);
                }

                // As for mapStartPoint, a camera without levelComplitedIndication reports time 0.
                AnalyticsEvent.LevelQuit(SceneManager.GetActiveScene().name, new Dictionary<string, object> { { "time", Camera.main.GetComponent<levelComplitedIndication>() ? Mathf.RoundToInt(Camera.main.GetComponent<levelComplitedIndication>().levelTimer) : 0 } });
                #endregion

                hiddenStoryScript.hiddenStoryCloseButton.GetComponent<HiddenStoryBackButton>().RefreshUnreadCounterAndSave(); // Switch HS back from parts' page level (drawn on new level overlay) to page level (drawn on real levels).

                loadScane = true;
                break;
            case ButtonType.ResetProgress:
                SoundHapticFeedback();

                #region Сброс прогресса парджей ХС
                // Buttons without an HSPageButton are skipped; only each part's found and isRead
                // are cleared here, while the page flags reset by RestartGameOk stay as they are.
                foreach (GameObject btn in hiddenStoryScript.hsCameraController.buttons)
                {
                    if (btn.GetComponent<HSPageButton>())
                    {
                        foreach (GameObject part in btn.GetComponent<HSPageButton>().hiddenStoryParts)
                        {
                            part.GetComponent<HiddenStoryLevelWord>().found = false;
                            part.GetComponent<HiddenStoryLevelWord>().isRead = false;
                        }
                    }
                }
                #endregion

                hiddenStoryScript.hiddenStoryButton.GetComponent<HiddenStoryButtonBehaviour>().newGameStarted = true;

                hiddenStoryScript.unreadCounter = 0;

                // Kept in step with the map forced to "ParkMap" below.
                PlayerPrefs.SetString("currentMap", "ParkMap");
                hiddenStoryScript.hsCameraController.mapChanged = true;

                // Resets the tutorial part: its mask collider is turned off, and its Animator
                // plays layer 0 from normalized time 0 at speed 0, so it holds at the start; it
                // then sits at local (0, -1.85) with this button's z.
                hiddenStoryScript.tutorialPart.GetComponent<HSTutorialPart>().colliderMask.enabled = false;
                hiddenStoryScript.tutorialPart.GetComponent<HSTutorialPart>().active = true;
                hiddenStoryScript.tutorialPart.GetComponent<Animator>().enabled = true;
                hiddenStoryScript.tutorialPart.GetComponent<Animator>().speed = 0;
                hiddenStoryScript.tutorialPart.GetComponent<Animator>().Play(0, 0, 0f);
                hiddenStoryScript.tutorialPart.SetActive(true);
                hiddenStoryScript.tutorialPart.transform.localPosition = new Vector3(0, -1.85f, this.transform.position.z);

                // currentMap was set to "ParkMap" just above, so after DeleteAll that is the only
                // key left; this branch raises no loadScane and loads no scene.
                levelName = PlayerPrefs.GetString("currentMap"); // Saving level name.
                PlayerPrefs.DeleteAll();
                PlayerPrefs.SetString("currentMap", levelName); // Load latest level after restart.
                PlayerPrefs.Save();
                break;
            case ButtonType.RestartLevel:
                #region На карте меню должно закрываться
                // Same map check as the Map branch: on a map scene, restart is ignored.
                foreach (string item in menuController.GetComponent<MenuBehaviour>().mapKeys)
                {
                    if (SceneManager.GetActiveScene().name == item)
                    {
                        return;
                    }
                }
                #endregion

                SoundHapticFeedback();

                // The target is the scene already open, so the fade-out ends in a reload of it.
                levelName = SceneManager.GetActiveScene().name;
                Camera.main.GetComponent<levelFadeIn>().isActive = true; // Instead of fading in scane - fading out level, till sqvare opacity goes to 1/(then level will be loaded).

                // The level time is rounded to whole units, or 0 when the camera has no
                // levelComplitedIndication.
                AnalyticsEvent.Custom("restartLevel", new Dictionary<string, object>
                {
                    { "levelName", SceneManager.GetActiveScene().name },
                    { "levelTime", Camera.main.GetComponent<levelComplitedIndication>() ? Mathf.RoundToInt(Camera.main.GetComponent<levelComplitedIndication>().levelTimer) : 0 }
                });

                loadScane = true;
                break;
            case ButtonType.RestartGame:
                SoundHapticFeedback();
                // Blocks closing the menu while the dialog is up; Cancel and Escape turn this
                // collider back on.
                menuBehaviourScript.closeButton.GetComponent<Collider2D>().enabled = false;

                newGameDialogBox.GetComponent<FadeAndColliderSwitch>().isActive = true;
                break;
            case ButtonType.RestartGameOk:
                SoundHapticFeedback();

                // These keys are read before DeleteAll and written back after it, so sound,
                // haptics, review flags, language and the detection flags outlive the restart; a
                // key that was missing comes back stored as 0 or an empty string.
                int sound = PlayerPrefs.GetInt("SoundEnabled");
                int haptic = PlayerPrefs.GetInt("HapticEnabled");
                int mReview = PlayerPrefs.GetInt("CityMapReviewRequested");
                int pmReview = PlayerPrefs.GetInt("ParkMapReviewRequested");
                string lng = PlayerPrefs.GetString("language");
                int enDetected = PlayerPrefs.GetInt("ENDetected");
                int ruDetected = PlayerPrefs.GetInt("RUDetected");
                int uaDetected = PlayerPrefs.GetInt("UADetected");
                int zhsDetected = PlayerPrefs.GetInt("ZHSDetected");
                int jpDetected = PlayerPrefs.GetInt("JPDetected");
                int koDetected = PlayerPrefs.GetInt("KODetected");
                int deDetected = PlayerPrefs.GetInt("DEDetected");
                int frDetected = PlayerPrefs.GetInt("FRDetected");
                int esDetected = PlayerPrefs.GetInt("ESDetected");
                int ptDetected = PlayerPrefs.GetInt("PTDetected");

                #region Аналитике
                // gameTime is reported rounded and only then set to 0.
                AnalyticsEvent.Custom("restartGame", new Dictionary<string, object>
                {
                    { "gameTime", Mathf.RoundToInt(menuController.GetComponent<MenuBehaviour>().gameTime) }
                });

                menuController.GetComponent<MenuBehaviour>().gameTime = 0;
                #endregion

                #region Сброс всех ПлеерПреф
                PlayerPrefs.DeleteAll();

                PlayerPrefs.SetInt("SoundEnabled", sound);
                PlayerPrefs.SetInt("HapticEnabled", haptic);
                PlayerPrefs.SetInt("CityMapReviewRequested", mReview);
                PlayerPrefs.SetInt("ParkMapReviewRequested", pmReview);
                PlayerPrefs.SetString("language", lng);
                PlayerPrefs.SetInt("ENDetected", enDetected);
                PlayerPrefs.SetInt("RUDetected", ruDetected);
                PlayerPrefs.SetInt("UADetected", uaDetected);
                PlayerPrefs.SetInt("ZHSDetected", zhsDetected);
                PlayerPrefs.SetInt("JPDetected", jpDetected);
                PlayerPrefs.SetInt("KODetected", koDetected);
                PlayerPrefs.SetInt("DEDetected", deDetected);
                PlayerPrefs.SetInt("FRDetected", frDetected);
                PlayerPrefs.SetInt("ESDetected", esDetected);
                PlayerPrefs.SetInt("PTDetected", ptDetected);
                #endregion

                #region Обнуляем покупку эксрепт режима
                menuBehaviourScript.expertModeMenuButton.Init();
                #endregion

                #region Сброс прогресса парджей ХС
                // Unlike ResetProgress, this also clears each page's pageCompleted and pageChacked
                // besides the parts' flags.
                foreach (GameObject btn in hiddenStoryScript.hsCameraController.buttons)
                {
                    HSPageButton pg = btn.GetComponent<HSPageButton>();
                    if (pg)
                    {
                        pg.pageCompleted = false;
                        pg.pageChacked = false;

                        foreach (GameObject part in btn.GetComponent<HSPageButton>().hiddenStoryParts)
                        {
                            part.GetComponent<HiddenStoryLevelWord>().found = false;
                            part.GetComponent<HiddenStoryLevelWord>().isRead = false;
                        }
                    }
                }
                #endregion

                hiddenStoryScript.hsPortalParts.hsBonusPageButton.pagesCompletedCounter = 0;

                #region Обновляем счетчик ХС
                hiddenStoryScript.pagesCompleted = 0;
                PlayerPrefs.SetInt("HSPagesCompleted", 0);
                // Both keys are written again after DeleteAll so the hidden story counter starts
                // from these values.
                PlayerPrefs.SetString("HSPagesСompleteness", "0000000");
                #endregion

                hiddenStoryScript.hiddenStoryButton.GetComponent<HiddenStoryButtonBehaviour>().newGameStarted = true;

                hiddenStoryScript.unreadCounter = 0;

                // Same map and tutorial reset as ResetProgress, applied after DeleteAll so the new
                // keys stay.
                PlayerPrefs.SetString("currentMap", "ParkMap");
                hiddenStoryScript.hsCameraController.mapChanged = true;

                hiddenStoryScript.tutorialPart.GetComponent<HSTutorialPart>().colliderMask.enabled = false;
                hiddenStoryScript.tutorialPart.GetComponent<HSTutorialPart>().active = true;
                hiddenStoryScript.tutorialPart.GetComponent<Animator>().enabled = true;
                hiddenStoryScript.tutorialPart.GetComponent<Animator>().speed = 0;
                hiddenStoryScript.tutorialPart.GetComponent<Animator>().Play(0, 0, 0f);
                hiddenStoryScript.tutorialPart.SetActive(true);
                hiddenStoryScript.tutorialPart.transform.localPosition = new Vector3(0, -1.85f, this.transform.position.z);

                hiddenStoryScript.hsPortalParts.GameRestarted();

                // Written once, after every key has been restored or reset.
                PlayerPrefs.Save();

                levelName = "Title"; // Сначала грузится лвл с меню
                Camera.main.GetComponent<levelFadeIn>().isActive = true;

                // Hides the dialog that the RestartGame branch opened.
                newGameDialogBox.GetComponent<FadeAndColliderSwitch>().isActive = false;

                music.GetComponent<MusicBehaviour>().StopMusic(); // Stop music track.

                // Update loads "Title" once the fade started above is complete.
                loadScane = true;
                break;
            case ButtonType.RestartGameCancel:
                SoundHapticFeedback();

                // Same steps as Escape in LateUpdate: hide the dialog and let the menu close
                // again.
                newGameDialogBox.GetComponent<FadeAndColliderSwitch>().isActive = false;
                menuBehaviourScript.closeButton.GetComponent<Collider2D>().enabled = true;
                break;
            case ButtonType.HiddenStory:
                // moveOut(false) runs first in both cases below.
                hiddenStoryScript.moveOut(false);
                // The tutorial path is taken when the key is absent or holds any value other than
                // 1.
                if (!PlayerPrefs.HasKey("HS_Tutorial_Shown") || PlayerPrefs.GetInt("HS_Tutorial_Shown") != 1) // If HS tootorial have been completed. >> No more tutorial visible.
                {
                    // Feedback plays only when the tutorial part is not already shown, so repeated
                    // taps while it is up stay silent.
                    if (!hiddenStoryScript.tutorialPart.GetComponent<FadeAndColliderSwitch>().isActive)
                    {
                        SoundHapticFeedback();
                    }

                    hiddenStoryScript.tutorialPart.GetComponent<FadeAndColliderSwitch>().isActive = true;
                    hiddenStoryScript.isOpen = true;
                }
                else
                {
                    // With the tutorial done, the story opens and the unread counter is refreshed
                    // with the completeness check turned on.
                    SoundHapticFeedback();
                    hiddenStoryScript.ShowStory();
                    hiddenStoryScript.hiddenStoryCloseButton.GetComponent<HiddenStoryBackButton>().checkPagesСompleteness = true;
                    hiddenStoryScript.hiddenStoryCloseButton.GetComponent<HiddenStoryBackButton>().RefreshUnreadCounterAndSave();

                    // Hides the menu's open button, closes the menu ahead of the story and
                    // switches its colliders so taps go to the story instead.
                    menuController.GetComponent<MenuBehaviour>().openButton.GetComponent<FadeAndColliderSwitch>().isActive = false;
                    menuController.GetComponent<MenuBehaviour>().closeMenuBeforeHiddenStory();
                    menuController.GetComponent<MenuBehaviour>().SwitchAllColliders(false);
                    menuController.GetComponent<MenuBehaviour>().SwitchCollidersMask(true);
                }

                break;
            default:
                break;
        }
    }
}
