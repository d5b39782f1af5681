/*
 * Shows lastBird when EndReached is 1 and firstBird otherwise, so exactly one is active, and turns
 * on the menu's open button if MenuController exists.
 */
using UnityEngine;

public class BirdLevelsOnMap : MonoBehaviour {

	public GameObject firstBird;
	public GameObject lastBird;
	private GameObject menuOpenButton;
	void Start () {

		lastBird.SetActive(PlayerPrefs.GetInt("EndReached")==1);
		firstBird.SetActive(!lastBird.activeSelf);
				
		//MENU
		GameObject MO = GameObject.Find("MenuController");
		if(MO){
			menuOpenButton = MO.GetComponent<MenuBehaviour>().openButton;
		}
		
		if(menuOpenButton){
			menuOpenButton.GetComponent<FadeAndColliderSwitch>().isActive = true;
		}
		
		lastBird.SetActive(PlayerPrefs.GetInt("EndReached")==1);
		firstBird.SetActive(!lastBird.activeSelf);
	}
}
