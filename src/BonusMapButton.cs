/*
 * Button that switches between the current map and the bonus map. In button mode a tap saves the
 * current map as portalOutMap, along with start and move values, and loads the bonus map. Outside
 * button mode it loads portalOutMap back and moves the hidden story camera to it. A tap starts the
 * fade-in, and LateUpdate loads only once the fade square is fully opaque. The drag distance
 * tracked in LateUpdate tells taps from scrolls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BonusMapButton : MonoBehaviour {

	public string levelName = "BonusMap";
	private	HSCameraController hsCameraController;
	public	HiddenStoryBackButton hiddenStoryBackButton;
	
	private	loadLevelButton loadScript;

	[HideInInspector]
	public	bool loadScane;
	public	GameObject[] mapsIcons;
	public	string bonusMapName = "BonusMap";
	public	float bonusMapStartPos = 15.85f;
	
	private	Vector3 mouseStartPos;
	private	Vector3 camMouseDownPos;
	private	Vector3 difference;
	private	float mouseOffset;
	public	float clickTreshold = 0.1f;
	
	private	MenuBehaviour menuController;
	private	LocalizationBehaviour localizationBehaviour;
	private Renderer fadeSquareRenderer;
	private Renderer fadeInFadeSquareRenderer;

	public	bool bonusMapButtonMode = true;
	public	string portalOutMap;
	
	// Use this for initialization
	void Start () {
		loadScript = GetComponent<loadLevelButton>();
		menuController = FindObjectOfType<MenuBehaviour>();
		hsCameraController = FindObjectOfType<HSCameraController>();
		localizationBehaviour = Camera.main.GetComponent<LocalizationBehaviour>();
		
		// Empty when the key is missing or holds "BonusMap".
		portalOutMap = PlayerPrefs.HasKey("portalOutMap") && PlayerPrefs.GetString("portalOutMap") != "BonusMap"? PlayerPrefs.GetString("portalOutMap") : "";
			// Button mode needs a saved currentMap other than bonusMapName; a missing key means
			// the bonus map side.
			bonusMapButtonMode = PlayerPrefs.HasKey("currentMap") && PlayerPrefs.GetString("currentMap") != bonusMapName;
		
		if (!bonusMapButtonMode) {
			// On the bonus map with no valid return map, ParkMap is used and saved.
			if(portalOutMap == "" || portalOutMap == "BonusMap"){
				portalOutMap = "ParkMap";
				PlayerPrefs.SetString("portalOutMap", portalOutMap);
				PlayerPrefs.Save();
			}
		}
		setOutMapIcon(portalOutMap, !bonusMapButtonMode);

		fadeInFadeSquareRenderer = Camera.main.GetComponent<levelFadeIn>().fadeSquare.GetComponent<Renderer> ();

	}

	// Update is called once per fram
	void Update () {
	}
	
	void LateUpdate() {
		// Waits for the fade square's alpha to be exactly 1 before switching scenes.
		if(loadScane && fadeInFadeSquareRenderer.material.color.a == 1){
			if(bonusMapButtonMode){
				if(!PlayerPrefs.HasKey(bonusMapName+"Reached") || PlayerPrefs.GetInt(bonusMapName+"Reached") != 1){
					PlayerPrefs.SetInt(bonusMapName+"Reached", 1);
				}
				string tempLevelName = PlayerPrefs.GetString("currentMap");
				PlayerPrefs.SetString("portalOutMap", tempLevelName);
				PlayerPrefs.SetFloat("moveMapFromPoint", bonusMapStartPos);
				PlayerPrefs.SetFloat("moveMapToPoint", bonusMapStartPos);
				PlayerPrefs.SetInt("moveMapOnStart", 1);
				if(Camera.main.GetComponent<levelComplitedIndication>()){
					// Saved so BonusMapOutMapButton can return the camera to this point.
					PlayerPrefs.SetFloat("outMapStartPoint", Camera.main.GetComponent<levelComplitedIndication> ().mapStartPoint);
				} else {
					PlayerPrefs.SetFloat("outMapStartPoint", Camera.main.transform.position.y);
				}
				setOutMapIcon (tempLevelName);
				levelName = bonusMapName;
				bonusMapButtonMode = false;
			}else{
				levelName = PlayerPrefs.GetString("portalOutMap");
				
				// "StairsMap" moves to index 3 on the first pass without consulting mapKeys; other
				// names move to their matching index, and no match or an empty mapKeys means no
				// move.
				for (int i = 0; i < hsCameraController.mapKeys.Length; i++) {
					if(levelName == "StairsMap") {
						hsCameraController.InstantMove (3);
						break;
					}
					if(levelName == hsCameraController.mapKeys [i]){
						hsCameraController.InstantMove (i);
						break;
					}
				}
				
				setOutMapIcon("", false);
				PlayerPrefs.SetInt("moveMapOnStart", 0);
				bonusMapButtonMode = true;
			}
			
			// currentMap is saved before loading so the next scene's Start reads the new map.
			PlayerPrefs.SetString ("currentMap", levelName);
			PlayerPrefs.Save ();
			SceneManager.LoadScene(levelName);
			loadScane = false;
			hiddenStoryBackButton.callFromBonusMapButton = true;
			hiddenStoryBackButton.OnMouseDown();
		}
		
		if(Input.GetButtonDown("Fire1")) {
			mouseStartPos = GetMousePos();
			camMouseDownPos = Camera.main.transform.position;
		}
		if(Input.GetButton("Fire1")) {
			difference = GetMousePos() - Camera.main.transform.position;
				// Offset = camera y at press − (press y − (mouse y − camera y)); with camera and
				// press at 0 and 2, a mouse y of 2.05 gives 0.05, below 0.1, so it counts as a
				// tap.
				mouseOffset = camMouseDownPos.y - (mouseStartPos.y - difference.y);
		}
	}
	
	void OnMouseDown() {
		fadeInFadeSquareRenderer = Camera.main.GetComponent<levelFadeIn>().fadeSquare.GetComponent<Renderer> ();
	}
	
	void OnMouseUp() {
		if(Mathf.Abs(mouseOffset) < clickTreshold){
			// Taps are ignored while the blur Strength exceeds 20.
			if(localizationBehaviour && localizationBehaviour.blurCamScrpt.Strength > 20){
				return;
			}
			menuController.SoundHapticFeedback("ImpactLight");
			Camera.main.GetComponent<levelFadeIn>().isActive = true;
			loadScane = true;
		}
	}
	
	
	private Vector3 GetMousePos() {
		return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}	
	
	/// <summary>
	/// mapsIcons is indexed in parallel with menuController.mapKeys; showing activates only the
	/// matching icon and leaves the others as they are, while hiding turns all of them off.
	/// </summary>
	public void setOutMapIcon(string levelName, bool show = true) {
		if(show){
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
