/*
 * On the bonus map, sets the sibling loadLevelButton to return to the saved portalOutMap (ParkMap
 * when missing or "BonusMap") at the saved outMapStartPoint and shows that map's icon. Releasing
 * it hides BonusMapButton's icons and puts it back into button mode.
 */
using UnityEngine;

public class BonusMapOutMapButton : MonoBehaviour {
	public	GameObject[] mapsIcons;
	private	MenuBehaviour menuController;
	private loadLevelButton loadScript;
	private	BonusMapButton bonusMapButton;
	// Use this for initialization
	void Start () {
		menuController = FindObjectOfType<MenuBehaviour>();
		bonusMapButton = FindObjectOfType<BonusMapButton>();
		loadScript = GetComponent<loadLevelButton>();
		// Equal start and end points mean no scroll on arrival; a missing key gives 0.
		loadScript.mapStartPoint = loadScript.mapEndPoint = PlayerPrefs.HasKey("outMapStartPoint") ? PlayerPrefs.GetFloat("outMapStartPoint") : 0;
		loadScript.levelName = PlayerPrefs.HasKey("portalOutMap") && PlayerPrefs.GetString("portalOutMap") != "BonusMap"? PlayerPrefs.GetString("portalOutMap") : "ParkMap";
		setOutMapIcon(loadScript.levelName, true);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseUp() {
		bonusMapButton.setOutMapIcon("", false);
		bonusMapButton.bonusMapButtonMode = true;
	}
	
	private void setOutMapIcon(string levelName, bool show = true) {
		// Without a MenuBehaviour, this falls to hiding all icons.
		if(show && menuController){
			for (int i = 0; i < menuController.mapKeys.Length; i++) {
				if(levelName == menuController.mapKeys [i]){
					mapsIcons[i].SetActive(levelName == menuController.mapKeys [i]);
				}
			}
		}else{
			for (int i = 0; i < mapsIcons.Length; i++) {
				mapsIcons[i].SetActive(false);
			}
		}
	}
}
