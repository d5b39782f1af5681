/*
 * Switches the key a LocalizationItem loads, depending on where the player releases the
 * modificator's circular control, and only while the menu language is not "EN". A true-to-false
 * change of the controller's mouseDown marks a pending load. The target anchor is then one step
 * from the press index in the direction of offsetSign for a fast swipe, and otherwise the nearest
 * anchor. Anchor 1 loads firstKey; anchors 0 and 2 load secondKey.
 */
using UnityEngine;

public class DoubleTextLocalizationSwitch : MonoBehaviour {
	private bool loadLocalization;

	public string firstKey;
	public string secondKey;

	public GameObject modificator;
	public LocalizationItem localizationItem;

	private bool modificatorMouseDown;
	private bool prevModificatorMouseDown;
	private CircularAnimation modificatorCircAnimScript;
	private CircularObjectController modificatorCircObjCtrlScript;

	private GameObject menuController;
	private MenuBehaviour menuBehaviour;

	void Start () {
		menuController = GameObject.Find("MenuController");
		if(menuController) {
			menuBehaviour = menuController.GetComponent<MenuBehaviour>();
		}

		if(modificator) {
			 modificatorCircAnimScript = modificator.GetComponent<CircularAnimation>();
			 modificatorCircObjCtrlScript = modificator.GetComponent<CircularObjectController>();
		}
	}
	
	void Update () {
		if(localizationItem && menuBehaviour && menuBehaviour.languageMenu.language != "EN") {

        modificatorMouseDown = modificatorCircObjCtrlScript.mouseDown;
		// The pending flag stays set until an anchor of 0, 1 or 2 is reached, so any other index
		// retries on following frames.
		if(prevModificatorMouseDown && !modificatorMouseDown) loadLocalization = true;
		if(loadLocalization) {
			int anchorIndex;
			if(modificatorCircObjCtrlScript.fastSwipe) {
				if(modificatorCircObjCtrlScript.offsetSign > 0) {
					// Stepping forward from the last anchor jumps to 1, not 0. With three anchors,
					// a press at 2 gives 1 and a press at 0 gives 1.
					anchorIndex = modificatorCircAnimScript.mouseDownIndex == modificatorCircAnimScript.anchors.Count - 1 ? 1 : modificatorCircAnimScript.mouseDownIndex + 1;
				} else {
					// Stepping back from anchor 0 gives 1, and from 1 gives 0.
					anchorIndex = modificatorCircAnimScript.mouseDownIndex == 0 ? 1 : modificatorCircAnimScript.mouseDownIndex - 1;
				}
			} else {
				anchorIndex = modificatorCircAnimScript.nearestIndex;
			}

			if(anchorIndex == 1) {
				localizationItem.levelName = firstKey;
				localizationItem.LoadLocalization(menuBehaviour.languageMenu.language);
				loadLocalization = false;
			} else if (anchorIndex == 0 || anchorIndex == 2) {
				localizationItem.levelName = secondKey;
				localizationItem.LoadLocalization(menuBehaviour.languageMenu.language);
				loadLocalization = false;
			}
		}
        // The previous state updates only inside the language check, so releases are tracked only
        // while that check holds.
        prevModificatorMouseDown = modificatorMouseDown;
		}
	}
}
