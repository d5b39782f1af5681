/*
 * Closes the menu through MenuBehaviour.CloseMenu(false), either on click with light sound and
 * haptic feedback, or on Escape.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseMenuButton : MonoBehaviour {

    public GameObject menu;

    new public Collider2D collider;
	// Use this for initialization
	void Start () {
        collider = GetComponent<Collider2D>();
	}
	
	// Update is called once per frame
	void Update () {
        // The collider check keeps Escape from closing the menu while this button is inactive.
        if (Input.GetKeyDown(KeyCode.Escape) && collider.enabled) {
            menu.GetComponent<MenuBehaviour>().CloseMenu(false);
        }
    }

    void OnMouseDown() {
        menu.GetComponent<MenuBehaviour>().SoundHapticFeedback("ImpactLight");
        menu.GetComponent<MenuBehaviour>().CloseMenu(false);
    }
}
