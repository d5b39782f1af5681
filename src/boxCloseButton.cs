/*
 * Closes a box by deactivating its FadeAndColliderSwitch on a click or Escape, and raises
 * doCloseAction for other code to read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class boxCloseButton : MonoBehaviour {
	public	GameObject box;
	[HideInInspector]
	public	bool doCloseAction;
	[HideInInspector]
	public	FadeAndColliderSwitch boxFACS;
	
	private	MenuBehaviour menuBehaviour;

    void Start() {
        menuBehaviour = FindObjectOfType<MenuBehaviour>();
    }

    void LateUpdate () {
		// Escape acts only while boxFACS is active, so repeated presses don't raise the flag
		// again.
		if (Input.GetKeyDown (KeyCode.Escape) && boxFACS.isActive) {
			boxFACS.isActive = false;
			doCloseAction = true;
		}
	}
	
	void OnMouseUp () {
		if(menuBehaviour){
			menuBehaviour.SoundHapticFeedback("ImpactLight");
		}
		// The click path uses the box's own switch and sets the flag even when box is null.
		if(box){
			box.GetComponent<FadeAndColliderSwitch>().isActive = false;
		}
		doCloseAction = true;
	}
}
