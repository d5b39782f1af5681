/*
 * Closes the settings box by clearing isActive on its FadeAndColliderSwitch and re-enabling the
 * menu close button's collider, either when clicked or when Escape is pressed.
 */
using UnityEngine;

public class CloseSettingsButton : MonoBehaviour {

    public GameObject settingsBox;
    public GameObject menuCloseButton;
    FadeAndColliderSwitch settingsBoxFACS;

    public Renderer locTutorialBackRenderer;
    public Renderer boxAlphaRefRenderer;
    public float boxAlphaRefTreshold = 1.0f;

    // Use this for initialization
    void Start () {
        settingsBoxFACS = settingsBox.GetComponent<FadeAndColliderSwitch>();
    }

    void LateUpdate () {
        // Escape is ignored while the tutorial background alpha is not zero, or while the
        // reference box alpha is below the threshold. With the default threshold of 1, that means
        // until the box is fully faded in.
        if (Input.GetKeyDown(KeyCode.Escape) && settingsBoxFACS.isActive) {
            if (locTutorialBackRenderer) {
                if (locTutorialBackRenderer.material.color.a != 0) {
                    return;
                }
            }
            if (boxAlphaRefRenderer) {
                if (boxAlphaRefRenderer.material.color.a < boxAlphaRefTreshold) {
                    return;
                }
            }
            settingsBoxFACS.isActive = false;
            if (menuCloseButton) {
                menuCloseButton.GetComponent<Collider2D>().enabled = true;
            }
        }
    }

    private void OnMouseUp() {
        settingsBoxFACS.isActive = false;
        if (menuCloseButton) {
            menuCloseButton.GetComponent<Collider2D>().enabled = true;
        }
    }

}
