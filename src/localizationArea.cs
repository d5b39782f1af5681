/*
 * Decides when a press counts as a hold that reveals localization, then passes that state to the
 * scene's LocalizationBehaviour, its LocalizationItems or the hidden-story behaviour. On a new
 * scene it refetches the camera components, enables its own collider only in plain levels and
 * rebuilds colliderMask from the remote colliders of enabled CircularLocks. Each frame it picks a
 * threshold, times Fire1 holds in hidden story, map and quote, and cancels a hold when the view is
 * dragged beyond mapMouseOffset. It also scales the background alpha with the blur while the blur
 * animates. In levels, presses arrive through OnMouseDown and OnMouseUp on the collider.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class localizationArea : MonoBehaviour
{
	public HiddenStoryBehaviour hsScript;
	public HSCameraController hsCamScript;
	public MenuBehaviour menuBehaviourScript;
	private MapCameraController mapCamScript;

	public float levelClickTreshold = 0.15f;
	public float mapClickTreshold = 0.30f;
	public float hsClickTreshold = 0.30f;
	public float mapMouseOffset = 0.2f;
	private float clickTreshold;
	private float clickTimer;
	private bool clickTimerOn = false;
	public bool isActive;
	private bool isActivePrev;
	public bool mouseIsUp = true;

	private string prevSceneType = "start";
	public LocalizationBehaviour localizationBehaviourScript;
	public HSLocalizationBehaviour hsLocalizationBehaviourScript;
	private bool changeLayer;

	public float backgroundAlphaOnHS = 0.5f;
	public float backgroundAlphaOnLevel = 0.1f;

	private float startPos;
	private float prevPos;
	private Collider2D collider;
	private bool dragging;
	public bool newSceneLoaded = false;
	private BirdLevel birdLevel;

	public GameObject colliderMask;
	public bool levelCompleted;
	public SpriteRenderer backgroundSR;
	private float backAlpha;
	private Color backgroundSRColor;
	private float prevBlurSize;
	public bool disableLocalizationScript;

	private MapCameraController mapCameraControllerScript;


	// Use this for initialization
	void Start()
	{
		collider = GetComponent<Collider2D>();
	}
	
	void Update()
	{
		if (newSceneLoaded)
        {
			birdLevel = Camera.main.GetComponent<BirdLevel>();
			localizationBehaviourScript = Camera.main.GetComponent<LocalizationBehaviour>();
			if (localizationBehaviourScript)
			{ prevBlurSize = localizationBehaviourScript.blurSize;}					
			// The collider is on only in level scenes whose main camera has neither BirdLevel nor
			// TitlesEndLevel, so mouse callbacks drive the timer only there.
			collider.enabled = menuBehaviourScript.sceneType == "level" && !birdLevel && !Camera.main.GetComponent<TitlesEndLevel>();
			if (menuBehaviourScript.sceneType == "map")
			{ mapCamScript = Camera.main.GetComponent<MapCameraController>();	        }

			// Destroy takes effect at the end of the frame, so the old copies still exist while
			// the new ones are added.
			foreach (Transform child in colliderMask.transform) { Destroy(child.gameObject); }

			if (menuBehaviourScript.sceneType == "level")
			{
				
				CircularLock[] locks = FindObjectsOfType<CircularLock>();
				if (locks.Length != 0)
                {
					for(var lockIndex = 0; lockIndex <  locks.Length; lockIndex++)
                    {
						if(locks[lockIndex].enabled && locks[lockIndex].remoteCollider)
                        {
							// The copy takes the remote collider's shape, size and offset, and
							// uses its world x and y as a local position under colliderMask.
							// Collider types other than circle or polygon leave an empty object.
							GameObject boxCollider = new GameObject();
							boxCollider.name = "colliderBox";
							boxCollider.transform.parent = colliderMask.transform;

							if (locks[lockIndex].remoteCollider.GetType() == typeof(CircleCollider2D))
                            {
									boxCollider.AddComponent<CircleCollider2D>();
									boxCollider.transform.localPosition = new Vector3(locks[lockIndex].remoteCollider.gameObject.transform.position.x, locks[lockIndex].remoteCollider.gameObject.transform.position.y, 0);
									CircleCollider2D remoteCollider = locks[lockIndex].remoteCollider as CircleCollider2D;
									CircleCollider2D boxColl = boxCollider.GetComponent<CircleCollider2D>();
									boxColl.radius = remoteCollider.radius;
									boxColl.offset = new Vector2(remoteCollider.offset.x, remoteCollider.offset.y);
								}
							else if (locks[lockIndex].remoteCollider.GetType() == typeof(PolygonCollider2D))
                            {
								boxCollider.AddComponent<PolygonCollider2D>();
								boxCollider.transform.localPosition = new Vector3(locks[lockIndex].remoteCollider.gameObject.transform.position.x, locks[lockIndex].remoteCollider.gameObject.transform.position.y, 0);
								PolygonCollider2D remoteCollider = locks[lockIndex].remoteCollider as PolygonCollider2D;
								PolygonCollider2D boxColl = boxCollider.GetComponent<PolygonCollider2D>();
								boxColl.points = remoteCollider.points;
								boxColl.offset = new Vector2(remoteCollider.offset.x, remoteCollider.offset.y);
							}

						}
					}


                }
			}
			newSceneLoaded = false;
        }

		if(levelCompleted)
        {
			// Completing a level removes the copied colliders.
			foreach (Transform child in colliderMask.transform) { Destroy(child.gameObject); }
			levelCompleted = false;
        }

		// Without a BirdLevel, a menu at x 0 or disableLocalizationScript turns
		// LocalizationBehaviour off and skips the rest of the frame. With a BirdLevel, the menu
		// check applies only after locTutDisplayed is set.
		if (!birdLevel)
        {
			if (menuBehaviourScript.menuContainer.transform.position.x == 0 || disableLocalizationScript)
			{
				if (localizationBehaviourScript) { localizationBehaviourScript.enabled = false; }
				return;
			}
			else
            {
				if (localizationBehaviourScript) { localizationBehaviourScript.enabled = true; }
			}
        }
		else if (birdLevel.locTutDisplayed)
		{
			if (menuBehaviourScript.menuContainer.transform.position.x == 0)
			{
				if (localizationBehaviourScript) { localizationBehaviourScript.enabled = false; }
				return;
			}
			else
			{
				if (localizationBehaviourScript) { localizationBehaviourScript.enabled = true; }
			}
		}

		// Hidden story, map and quote use the longer threshold (0.30 s by default), and levels use
		// 0.15 s.
		clickTreshold = hsScript.isOpen || menuBehaviourScript.sceneType == "map" || 
			menuBehaviourScript.sceneType == "quote" ? hsClickTreshold: levelClickTreshold;

		// Fire1 starts the timer here only outside levels and records where the view began; a
		// quote scene records no position.
		if (Input.GetButtonDown("Fire1"))
		{
			if (hsScript.isOpen || menuBehaviourScript.sceneType == "map"|| menuBehaviourScript.sceneType == "quote")
            {
				clickTimerOn = true;
				mouseIsUp = false;
				if (hsScript.isOpen)
                {
					prevPos = startPos = hsCamScript.containerPos.x;
                }
				else if (menuBehaviourScript.sceneType == "map")
                {
					prevPos = startPos = mapCamScript.mouseOffset;
                }
			}
		}
		// This recomputes the state from the button every frame, replacing whatever OnMouseDown or
		// OnMouseUp set.
		mouseIsUp = !Input.GetButton("Fire1");
			
		if (Input.GetButtonUp("Fire1"))
		{
			if (hsScript.isOpen || menuBehaviourScript.sceneType == "map" || menuBehaviourScript.sceneType == "quote")
			{
				clickTimerOn = false;
				clickTimer = 0;
				mouseIsUp = true;
				isActive = false;
			}
		}

		if (clickTimerOn) { clickTimer += Time.deltaTime; }
		isActive = clickTimer >= clickTreshold ? true : false;

		if (hsScript.isOpen)
        {

			backAlpha = backgroundAlphaOnHS;

			// The hold survives while the story container stays within mapMouseOffset of its
			// position at press time, because prevPos is not updated afterwards. For example, a
			// drag of 0.25 against 0.2 resets the timer and turns refresh back on.
			if (!mouseIsUp && Mathf.Abs(hsCamScript.containerPos.x - prevPos) < mapMouseOffset)
				{
				clickTimerOn = true;
				hsCamScript.refresh = false;
			}
			else
            {
				clickTimerOn = false;
				clickTimer = 0;
				isActive = false;
				mouseIsUp = true;
				hsCamScript.refresh = true;
			}

			hsLocalizationBehaviourScript.isActive = isActive;
			hsLocalizationBehaviourScript.mouseIsUp = mouseIsUp;
        }
		else if(menuBehaviourScript.sceneType == "map")
        {
			// With the default values, the map uses 0.5 − 0.2 = 0.3.
			backAlpha = backgroundAlphaOnHS - 0.2f;

			// On the map, the camera's mouseOffset is compared directly, not as a difference from
			// the press position.
			if (!mouseIsUp && Mathf.Abs(mapCamScript.mouseOffset ) < mapMouseOffset)
			{
				clickTimerOn = true;
				mapCamScript.refresh = false;
			}
			else
			{
				clickTimerOn = false;
				clickTimer = 0;
				isActive = false;
				mouseIsUp = true;
				mapCamScript.refresh = true;
			}

			// Items are told only when the hold state changes.
			if (isActive != isActivePrev) { activateLocalizationItem();  }
		}
		else
        {
			backAlpha = backgroundAlphaOnLevel;

			if (isActive != isActivePrev) { activateLocalizationItem();  }
		}

		if (localizationBehaviourScript)
		{
			localizationBehaviourScript.isActive = isActive;
			localizationBehaviourScript.mouseIsUp = mouseIsUp;

			// The background follows the blur only while the blur animates (maxUpdateRate is not
			// 0). For example, in a level with the blur at half of endBlur, the alpha is 0.1 × 0.5
			// = 0.05.
			if (localizationBehaviourScript.blurCamScrpt && localizationBehaviourScript.blurCamScrpt.maxUpdateRate != 0)
			{
				backgroundSRColor = backgroundSR.color;
				backgroundSRColor.a = backAlpha * Mathf.InverseLerp(0, localizationBehaviourScript.endBlur, localizationBehaviourScript.blurSize);
				backgroundSR.color = backgroundSRColor;
			}
		}

		isActivePrev = isActive;


	}

	void OnMouseDown()
	{
		clickTimerOn = true;
		mouseIsUp = false;
	}

	void OnMouseUp()
	{
		clickTimerOn = false;
		clickTimer = 0;
		mouseIsUp = true;
		isActive = false;
	}

	/// <summary>
	/// Sets MapCameraController on or off only when the active scene's name is one of mapKeys, and
	/// stops early if the camera has no such controller.
	/// </summary>
	private void SwitchMapCameraController(bool state)
    {
		mapCameraControllerScript = Camera.main.GetComponent<MapCameraController>();
		foreach (string mapKey in menuBehaviourScript.mapKeys)
		{
			if (SceneManager.GetActiveScene().name == mapKey)
			{
				if (!mapCameraControllerScript) { break; }
				mapCameraControllerScript.enabled = state;
				return;
			}
		}
	}

	private void activateLocalizationItem()
    {
		// Inactive items keep their previous state.
		foreach (LocalizationItem item in localizationBehaviourScript.localizationItems)
		{
			if (item.gameObject.activeSelf)
			{
				item.isActive = isActive;
				item.mouseIsUp = mouseIsUp;
			}			
		}
	}



}
