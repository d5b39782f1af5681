/*
 * Runs an info popup that leads into the hidden story. showBox opens it: it mutes the exit box
 * and, when the active scene is one of the menu's map scenes, pauses map camera control and
 * localization. Tapping the popup body sets the close flag and asks for the story. Update then
 * waits until that flag is set and the first fade object's alpha reaches zero, and only then
 * undoes the map pause, opens the story if it was asked for, and saves that the info was shown.
 * The shared flags doCloseAction, onMap and showHS carry state from the open and tap calls to that
 * single Update pass.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AboutHSPortalBox : MonoBehaviour
{
    public boxCloseButton closeButton;
    Animator animator;
    FadeAndColliderSwitch thisFACS;
    MenuBehaviour menuBehaviour;
    HiddenStoryBehaviour hiddenStoryBehaviour;
    float startPosX;
    Renderer alphaRefRenderer;
    bool onMap;
    bool showHS;
    public localizationArea localizationAreaScript;
    public ExitGameBox exitGameBox;

    void Start()
    {
        // Ties the close button to this box and its fader, so the button can fade this popup out.
        closeButton.box = transform.gameObject;
        closeButton.boxFACS = closeButton.box.GetComponent<FadeAndColliderSwitch>();

        menuBehaviour = GameObject.FindObjectOfType<MenuBehaviour>();
        hiddenStoryBehaviour = GameObject.FindObjectOfType<HiddenStoryBehaviour>();
        animator = GetComponent<Animator>();
        thisFACS = GetComponent<FadeAndColliderSwitch>();

        // The first fade object's alpha is what Update polls to tell when a fade-out has finished,
        // so fadeObjects must hold at least one entry that has a Renderer.
        alphaRefRenderer = thisFACS.fadeObjects[0].GetComponent<Renderer>();

        // The animator stays off until showBox turns it on with the fader.
        animator.enabled = false;

        // Stores the starting x so that showBox can place the box at the mirrored x, -startPosX.
        startPosX = transform.position.x;

        // Lines the close button up vertically with the menu's own close button, using that
        // button's world y as this button's local y.
        closeButton.transform.localPosition = new Vector3(closeButton.transform.localPosition.x, menuBehaviour.closeButton.transform.position.y, closeButton.transform.localPosition.z);
    }

    void Update()
    {
        // Both conditions must hold: the close flag and a fully transparent reference renderer.
        // The test is exact equality, so the block waits until the fade reaches exactly 0. The
        // flag is cleared at the end, so the block runs once per close.
        if ( closeButton.doCloseAction && alphaRefRenderer.material.color.a == 0 ) {
            transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
            animator.enabled = thisFACS.isActive;
            // onMap is set only by showBox, so the map camera and localization are restored only
            // when they were paused by this box.
            if ( onMap ) {
                if ( FindObjectOfType<InfoAfterEnd>() ) {
                    FindObjectOfType<InfoAfterEnd>().hsPortalInfoShown = true;
                }
                if ( Camera.main.GetComponent<MapCameraController>() ) {
                    Camera.main.GetComponent<MapCameraController>().enabled = true;
                }
                localizationAreaScript.disableLocalizationScript = false;
                onMap = false;
            }
            // showHS is set only in OnMouseUp, so closing through the close button alone hides the
            // popup without opening the story.
            if ( showHS ) {
                hiddenStoryBehaviour.moveOut(false);
                hiddenStoryBehaviour.ShowStory();
                hiddenStoryBehaviour.hiddenStoryCloseButton.GetComponent<HiddenStoryBackButton>().checkPagesСompleteness = true;
                hiddenStoryBehaviour.hiddenStoryCloseButton.GetComponent<HiddenStoryBackButton>().RefreshUnreadCounterAndSave();
                hiddenStoryBehaviour.hsCameraController.InstantMove(0);
                menuBehaviour.openButton.GetComponent<FadeAndColliderSwitch>().isActive = false;
                menuBehaviour.closeMenuBeforeHiddenStory();
                menuBehaviour.SwitchAllColliders(false);
                menuBehaviour.SwitchCollidersMask(true);
                showHS = false;
            }
            // Saved on every close path, whether or not the story was opened.
            PlayerPrefs.SetInt ("HSPortalInfoShown", 1);
            PlayerPrefs.Save();
            exitGameBox.muted = false;

            closeButton.doCloseAction = false;
        }
    }

    public void showBox()
    {
        exitGameBox.muted = true;
        // Compares the active scene name with each map key, and any match counts as being on a
        // map.
        foreach ( string key in menuBehaviour.mapKeys) {
            if ( SceneManager.GetActiveScene().name == key ) {
                onMap = true;
                if ( Camera.main.GetComponent<MapCameraController>() ) {
                    Camera.main.GetComponent<MapCameraController>().enabled = false;
                }
                localizationAreaScript.disableLocalizationScript = true;
            }
        }
        // Example: with startPosX 20, a box that is not at world x 0 moves to local x -20.
        if ( transform.position.x != 0 ) {
            transform.localPosition = new Vector3(-startPosX, transform.localPosition.y, transform.localPosition.z);    
        }
        GetComponent<FadeAndColliderSwitch>().isActive = true;
        animator.enabled = thisFACS.isActive;
    }

    void OnMouseUp()
    {
        if ( menuBehaviour ) {
            menuBehaviour.SoundHapticFeedback("ImpactLight");
        }
        // A tap on the body starts the same close sequence as the close button and also asks
        // Update to open the hidden story.
        closeButton.doCloseAction = true;
        GetComponent<FadeAndColliderSwitch>().isActive = false;
        showHS = true;
    }
}
