/*
 * Runs the bird level's stages from the LevelMainProgress value. Start marks ParkMap as reached
 * and flags the hidden story camera with newMapReached. When the localization tutorial is still
 * unseen and the language isn't "EN", Start also disables localization and lifts the bird word's
 * renderers into the "Top" layer. On frames without a Fire1 press, Update turns swipe stacks on
 * and off so green, red and cyan appear in turn, each after the previous stage's line fades to
 * zero alpha. Green also waits for the tutorial box to slide in and fade out. Holding Fire1 with
 * the red stack rotated past 0.5 starts the birds animation.
 */
using UnityEngine;

public class BirdLevel : MonoBehaviour {
	/// <summary>
	/// Copied each frame from LevelMainProgress.levelProgress and compared to the exact values 1,
	/// 2, 3 and 4 to pick the stage.
	/// </summary>
	private float globalLevelProgress;

	public GameObject birdsAnim;
	public GameObject birdsFullAnim;
	public AudioClip birdsFlappind;
	private bool flappindPlayed;
	
	private UnityStandardAssets.ImageEffects.BloomAndFlares bloomEffect;
	private float newbloomTreshold;
	public bool isGlow = true;
	public float glowSpeed = 0.03f;

	private float glowTresholdOn = 0.25f;
	private float glowTresholdShine = 0.15f;
	private float glowTresholdOff = 0.55f;

	public GameObject greenSwipeStack;
	public GameObject redSwipeStack;
	public GameObject yellowSwipeStack;

	public GameObject yellowline;
	public GameObject greenline;
	public GameObject redline;
	public GameObject cyanSwipeStack;

	private GameObject menuOpenButton;
	private GameObject menuController;
	private MenuBehaviour menuBehaviour;
	private GameObject locTutBox;
	/// <summary>
	/// World x of the tutorial box at Start; Update places the box at the negated value in local
	/// space to begin its show animation, e.g. a start x of 5 puts it at local x -5.
	/// </summary>
	private float locTutBoxStartPosX;
	[HideInInspector]
	public Renderer locTutAlphaRefR;
	/// <summary>
	/// Mirrors PlayerPrefs "localizationTutorialDisplayed" == 1; while false on a non-"EN"
	/// language, the green stage waits for the tutorial.
	/// </summary>
	public bool locTutDisplayed;

	public HiddenStoryLevelWord birdsWordHSScript;

	void Start(){

		// Speed 0 freezes the full birds animation until the catch gesture in Update sets it to 1.
		birdsFullAnim.GetComponent<Animator>().speed = 0f;

		//check firt level
		if(PlayerPrefs.GetString("currentMap") == ""){
			PlayerPrefs.SetString("currentMap", "ParkMap");
		}
		PlayerPrefs.SetInt("ParkMapReached", 1);
		PlayerPrefs.Save();

		//HS reopener
		GameObject go_hiddenStory = GameObject.Find("HiddenStory");
		if(go_hiddenStory){
			go_hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.newMapReached = true;
		}
		
		//MENU
		menuOpenButton = GameObject.Find("MenuController/MenuButton/OpenButton");
		
		if(menuOpenButton){
			menuOpenButton.GetComponent<FadeAndColliderSwitch>().isActive = false;
			// The menu button stays hidden until BirdCompleted is above 0.
			if(PlayerPrefs.GetInt("BirdCompleted") > 0) {
				menuOpenButton.GetComponent<FadeAndColliderSwitch>().isActive = true;
			}
		}
		
		menuController = GameObject.Find("MenuController");
		if(menuController){
			menuBehaviour = menuController.GetComponent<MenuBehaviour>();
			// The localization area collider stays off until the green stack is shown, on either
			// the tutorial path or the plain path in Update.
			menuBehaviour.localizationAreaScript.gameObject.GetComponent<Collider2D> ().enabled = false;
			locTutBox = menuBehaviour.localizationTutorial.gameObject;
			locTutBoxStartPosX = locTutBox.transform.position.x;
			locTutAlphaRefR = menuBehaviour.localizationTutorial.thisFACS.fadeObjects[0].GetComponent<Renderer>();
		}

		locTutDisplayed = PlayerPrefs.GetInt("localizationTutorialDisplayed") == 1;
		// Adding 125 to each sortingOrder in "Top" puts the bird word above the tutorial; Update
		// subtracts exactly 125 when the tutorial ends, so both blocks must change together.
		if (!locTutDisplayed && menuBehaviour && menuBehaviour.languageMenu.language != "EN") {
			Camera.main.GetComponent<LocalizationBehaviour> ().enabled = false;
			birdsWordHSScript.overText.GetComponent<Renderer> ().sortingLayerName = "Top";
			birdsWordHSScript.overText.GetComponent<Renderer> ().sortingOrder += 125;
			birdsWordHSScript.mainText.GetComponent<Renderer> ().sortingLayerName = "Top";
			birdsWordHSScript.mainText.GetComponent<Renderer> ().sortingOrder += 125;
			birdsWordHSScript.overRect.GetComponent<Renderer> ().sortingLayerName = "Top";
			birdsWordHSScript.overRect.GetComponent<Renderer> ().sortingOrder += 125;
			birdsWordHSScript.alphaRef.GetComponent<Renderer> ().sortingLayerName = "Top";
			birdsWordHSScript.alphaRef.GetComponent<Renderer> ().sortingOrder += 125;
		}

		bloomEffect = GetComponent<UnityStandardAssets.ImageEffects.BloomAndFlares>();
		newbloomTreshold = glowTresholdOff;
	}




	void Update(){

		// LevelMainProgress must sit on the same object; it is looked up every frame.
		globalLevelProgress = base.gameObject.GetComponent<LevelMainProgress> ().levelProgress;
		
		// Stage switching runs only on frames without a press, so a held press freezes the stages.
		if(Input.GetButton("Fire1")){

			//catch the bird!
			if (
				redSwipeStack.GetComponent<FadeAndColliderSwitch>().isActive 
				&& Mathf.Abs(redSwipeStack.GetComponent<SwipeStackNewBehaviour>().mTotalRotation) > 0.5f
				){
				birdsFullAnim.GetComponent<Animator>().speed = 1f;
			}
		} else {

			// The isActive check stops this block once green is on; yellow is switched off first
			// and green waits until yellowline's alpha is exactly 0.
			if(globalLevelProgress == 1f && !greenSwipeStack.GetComponent<FadeAndColliderSwitch>().isActive){ 
				//display green swipestack
				yellowSwipeStack.GetComponent<FadeAndColliderSwitch>().isActive = false;

				if (yellowline.GetComponent<AlphaControl>().renderAlpha == 0) {
					
					// Waiting for locTutBox Show Animation Ending
					if (!locTutDisplayed && menuBehaviour && menuBehaviour.languageMenu.language != "EN") {
						// Two phases: while the box's world x isn't 0 it is moved to
						// -locTutBoxStartPosX and its fader activated; the restore branch runs
						// only once x is 0, the fader is inactive and the reference alpha is 0.
						if (locTutBox.transform.position.x != 0) {
							locTutBox.transform.localPosition = new Vector3 (-locTutBoxStartPosX, locTutBox.transform.localPosition.y, locTutBox.transform.localPosition.z);
							menuBehaviour.localizationTutorial.thisFACS.isActive = true;
						} else if (!menuBehaviour.localizationTutorial.thisFACS.isActive && locTutAlphaRefR.material.color.a == 0) {
							locTutBox.transform.localPosition = new Vector3 (0, locTutBox.transform.localPosition.y, locTutBox.transform.localPosition.z);
							Camera.main.GetComponent<LocalizationBehaviour> ().enabled = true;
							birdsWordHSScript.overText.GetComponent<Renderer> ().sortingLayerName = "Default";
							birdsWordHSScript.overText.GetComponent<Renderer> ().sortingOrder -= 125;
							birdsWordHSScript.mainText.GetComponent<Renderer> ().sortingLayerName = "Default";
							birdsWordHSScript.mainText.GetComponent<Renderer> ().sortingOrder -= 125;
							birdsWordHSScript.overRect.GetComponent<Renderer> ().sortingLayerName = "Default";
							birdsWordHSScript.overRect.GetComponent<Renderer> ().sortingOrder -= 125;
							birdsWordHSScript.alphaRef.GetComponent<Renderer> ().sortingLayerName = "Default";
							birdsWordHSScript.alphaRef.GetComponent<Renderer> ().sortingOrder -= 125;
							locTutDisplayed = true;
							PlayerPrefs.SetInt("localizationTutorialDisplayed", 1);
							PlayerPrefs.Save ();
							greenSwipeStack.GetComponent<FadeAndColliderSwitch>().isActive = true;
							menuBehaviour.localizationAreaScript.gameObject.GetComponent<Collider2D> ().enabled = true;
						}
						// Returning skips the later stage checks this frame and keeps green hidden
						// until the tutorial finishes.
						return;
					}

					greenSwipeStack.GetComponent<FadeAndColliderSwitch>().isActive = true;
					if (menuBehaviour) menuBehaviour.localizationAreaScript.gameObject.GetComponent<Collider2D> ().enabled = true;
				}
			}
			// Stage 2 swaps green for red once greenline has faded.
			if(globalLevelProgress == 2f){
				//display wire and red swipestack
				greenSwipeStack.GetComponent<FadeAndColliderSwitch>().isActive = false;

				if (greenline.GetComponent<AlphaControl>().renderAlpha == 0) {
					// This reset runs on every frame without a press, so the 0.5 rotation that
					// catches the bird must build up within a single held press.
					redSwipeStack.GetComponent<SwipeStackNewBehaviour>().mTotalRotation = 0f;
					redSwipeStack.GetComponent<FadeAndColliderSwitch>().isActive = true;
				}
			}
			// Stage 3 hides red and shows cyan once redline has faded.
			if(globalLevelProgress == 3f){
				//stop swipestacks
				redSwipeStack.GetComponent<FadeAndColliderSwitch>().isActive = false;

				if (redline.GetComponent<AlphaControl>().renderAlpha == 0) {
					//display cyan swipestack
					cyanSwipeStack.GetComponent<FadeAndColliderSwitch> ().isActive = true;
				}

			}
			if(globalLevelProgress == 4f){
				//stop cyan swipestack
				cyanSwipeStack.GetComponent<FadeAndColliderSwitch>().isActive = false;
			}
		}
	}

	/// <summary>
	/// Doubles the input and folds values between 1 and 2 back down: 0.25 gives 0.5, 0.75 gives 1.5
	/// then 0.5, 1.0 gives 2 then 0.
	/// </summary>
	private float normalizeTwoWay(float data){
		float _data = data * 2;
		if(_data > 1 && _data < 2){
			_data = 1 - (_data % 1);
		}
		if(_data == 2){
			_data = 0;
		}
		return _data;
	}
}
