/*
 * A press-and-hold button that shows translated text. Holding it for clickTreshold seconds sets
 * isActive. Update passes that to the camera's LocalizationBehaviour and, while the hidden story
 * is closed, to every active LocalizationItem. Releasing resets the timer and clears isActive.
 * While the story is closed, pressing disables the map camera controller on map scenes and
 * releasing re-enables it. Start keeps the button active only when a language other than "EN" is
 * saved.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocalizationButton : MonoBehaviour
{
    public GameObject label;
    public HiddenStoryBehaviour hsScript;
    public MenuBehaviour menuBehaviourScript;
    public float clickTreshold = 0.15f;
    float clickTimer;
    bool clickTimerOn;
    bool mouseIsUp;

    public bool isActive;
    bool isActivePrev;
    LocalizationBehaviour localizationBehaviourScript;
    public HSLocalizationBehaviour hsLocalizationBehaviourScript;

    bool changeLayer;

    MapCameraController mapCameraControllerScript;

    void Start ()
    {
        if (PlayerPrefs.GetString("language") != "" && PlayerPrefs.GetString("language") != "EN")
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Update ()
    {
        if (clickTimerOn)
        {
            clickTimer += Time.deltaTime;
        }

        // Example: with clickTreshold 0.15, the text turns on after 0.15 s of holding; shorter
        // taps never set isActive.
        isActive = (clickTimer >= clickTreshold) ? true : false;

        if (isActive != isActivePrev)
        {
            // The camera's LocalizationBehaviour is looked up only when isActive changes, so
            // nothing is passed to it before the first hold reaches the threshold.
            localizationBehaviourScript = Camera.main.GetComponent<LocalizationBehaviour>();

            if(!hsScript.isOpen)
            {
                changeLayer = true;
            }
        }

        if(localizationBehaviourScript)
        {
            localizationBehaviourScript.isActive = isActive;
            localizationBehaviourScript.mouseIsUp = mouseIsUp;
        }

        if (!hsScript.isOpen && localizationBehaviourScript)
        {
            foreach (LocalizationItem item in localizationBehaviourScript.localizationItems)
            {
                if (item.gameObject.activeSelf)
                {
                    item.isActive = isActive;
                    item.mouseIsUp = mouseIsUp;
                }
            }

            // The layer changes only when a change is pending and the blur is at rest at
            // startBlur. It becomes layer 12 while the mouse is held and layer 0 after release.
            if(changeLayer && localizationBehaviourScript.blurCamScrpt.maxUpdateRate == 0.0f && localizationBehaviourScript.blurSize == localizationBehaviourScript.startBlur)
            {
                gameObject.layer = (mouseIsUp) ? 0 : 12;
                label.layer = (mouseIsUp) ? 0 : 12;
                changeLayer = false;
            }
        }

        isActivePrev = isActive;
    }

    void OnMouseDown()
    {
        clickTimerOn = true;
        mouseIsUp = false;

        if (!hsScript.isOpen)
        {
            SwitchMapCameraController(false);
        }
    }

    void OnMouseUp()
    {
        clickTimerOn = false;
        clickTimer = 0.0f;
        mouseIsUp = true;
        isActive = false;

        if (!hsScript.isOpen)
        {
            SwitchMapCameraController(true);
        }
    }

    /// <summary>
    /// Acts only on scenes listed in mapKeys and stops at the first matching key; if the camera has
    /// no controller, nothing changes.
    /// </summary>
    void SwitchMapCameraController(bool state)
    {
        mapCameraControllerScript = Camera.main.GetComponent<MapCameraController>();

        foreach (string key in menuBehaviourScript.mapKeys)
        {
            if (SceneManager.GetActiveScene().name == key)
            {
                if (!mapCameraControllerScript)
                {
                    break;
                }

                mapCameraControllerScript.enabled = state;

                return;
            }
        }
    }
}
