/*
 * Opens the about box when this object is clicked. Pressing plays a light haptic cue and sets the
 * support border's width to the support label's line spacing. Releasing fades the box in through
 * its FadeAndColliderSwitch and moves the box's close button onto the menu's close button.
 */
using UnityEngine;
using TMPro;

public class AboutButton : MonoBehaviour
{
    public GameObject box;
    FadeAndColliderSwitch boxFACS;
    public GameObject closeButton;
    public GameObject menuCloseButton;
    public SpriteRenderer supportBorderSR;
    public TextMeshPro supportLabelTMpro;

    MenuBehaviour menuBehaviour;

    void Start ()
    {
        menuBehaviour = FindObjectOfType<MenuBehaviour>();
        box.SetActive(true);
        boxFACS = box.GetComponent<FadeAndColliderSwitch>();
    }

    void OnMouseDown()
    {
        menuBehaviour.SoundHapticFeedback("ImpactLight");
        supportBorderSR.size = new Vector2(supportLabelTMpro.lineSpacing, supportBorderSR.size.y);
    }

    void OnMouseUp()
    {
        boxFACS.isActive = true;
        closeButton.transform.position = new Vector3(menuCloseButton.transform.position.x, menuCloseButton.transform.position.y, closeButton.transform.position.z);
        // The menu's own close button is switched off so that it does not also take clicks at the
        // spot where the box's close button now sits.
        menuCloseButton.GetComponent<Collider2D>().enabled = false;
    }
}
