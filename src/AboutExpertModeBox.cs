/*
 * Shows and hides the expert-mode info box. showBox mutes the exit box and blocks Esc on level
 * scenes other than LastBird. On map scenes it also disables the main camera's MapCameraController
 * and the localization area, then shifts the box into view, locks the menu's close button and
 * fades the box in. Update waits until the box's close button has set doCloseAction and the first
 * fade object's alpha has reached zero. It then undoes each of those steps, records in PlayerPrefs
 * that the info was shown, and clears the request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AboutExpertModeBox : MonoBehaviour
{
    public boxCloseButton closeButton;
    FadeAndColliderSwitch thisFACS;
    MenuBehaviour menuBehaviour;
    float startPosX;
    Renderer alphaRefRenderer;
    bool onMap;

    public localizationArea localizationAreaScript;
    InfoAfterEnd infoAfterEndScript;

    public ExitGameBox exitGameBox;

    void Start ()
    {
        // Gives the close button this box and its FadeAndColliderSwitch, so that the button acts
        // on this box.
        closeButton.box = transform.gameObject;
        closeButton.boxFACS = closeButton.box.GetComponent<FadeAndColliderSwitch>();
        menuBehaviour = FindObjectOfType<MenuBehaviour>();
        thisFACS = GetComponent<FadeAndColliderSwitch>();
        // The first fade object's alpha tells when the fade-out has finished, so fadeObjects must
        // have at least one entry.
        alphaRefRenderer = thisFACS.fadeObjects[0].GetComponent<Renderer>();
        startPosX = transform.position.x;
        // Lines the box's close button up vertically with the menu's close button, keeping its own
        // local x and z.
        closeButton.transform.localPosition = new Vector3(closeButton.transform.localPosition.x, menuBehaviour.closeButton.transform.position.y, closeButton.transform.localPosition.z);
    }

    void Update()
    {
        // The close is held back each frame until the alpha is exactly 0, so the box has fully
        // faded before it is moved away.
        if (closeButton.doCloseAction && (alphaRefRenderer.material.color.a == 0.0f))
        {
            // Resets local x to 0; showBox tests x against 0 to decide whether the box has to be
            // shifted again.
            transform.localPosition = new Vector3(0.0f, transform.localPosition.y, transform.localPosition.z);

            // onMap is set only by showBox, so the map-only restore steps run once for each time
            // the box is shown.
            if (onMap)
            {
                infoAfterEndScript = FindObjectOfType<InfoAfterEnd>();

                if (infoAfterEndScript)
                {
                    infoAfterEndScript.expertModeInfoShown = true;
                }

                if (Camera.main.GetComponent<MapCameraController>())
                {
                    Camera.main.GetComponent<MapCameraController>().enabled = true;
                }
                localizationAreaScript.disableLocalizationScript = false;

                onMap = false;
            }
            
            if (menuBehaviour.isOpen)
            {   
                menuBehaviour.closeButton.GetComponent<Collider2D>().enabled = true;
            }

            // Stored in PlayerPrefs so the info counts as shown in later sessions too.
            PlayerPrefs.SetInt("ExpertModeInfoShown", 1);
            PlayerPrefs.Save();
            exitGameBox.muted = false;
            closeButton.doCloseAction = false;
            
            if (menuBehaviour.sceneType == "level") {
                if (SceneManager.GetActiveScene().name != "LastBird") {
                    FindObjectOfType<loadLevelButton>().escDisabled = false;
                }
            }
        }
    }

    public void showBox()
    {
        exitGameBox.muted = true;
        
        if (menuBehaviour.sceneType == "level") {
            if (SceneManager.GetActiveScene().name != "LastBird") {
                FindObjectOfType<loadLevelButton>().escDisabled = true;
            }
        }
            
        // Each mapKeys entry is compared with the active scene name; a match marks the box as
        // shown on a map, so Update later re-enables the camera controller and the localization
        // area.
        foreach (string key in menuBehaviour.mapKeys)
        {
            if (SceneManager.GetActiveScene().name == key)
            {
                onMap = true;

                if (Camera.main.GetComponent<MapCameraController>())
                {
                    Camera.main.GetComponent<MapCameraController>().enabled = false;
                }

                localizationAreaScript.disableLocalizationScript = true;
            }
        }

        // Example: with startPosX 10, the box is moved to local x -10 whenever its world x is not
        // already 0.
        if (transform.position.x != 0.0f)
        {
            transform.localPosition = new Vector3(-startPosX, transform.localPosition.y, transform.localPosition.z);
        }

        if (menuBehaviour.isOpen)
        {
            menuBehaviour.closeButton.GetComponent<Collider2D>().enabled = false;
        }

        // The fade-in starts last, after the box is placed and the other inputs are blocked.
        GetComponent<FadeAndColliderSwitch>().isActive = true;
    }
}
