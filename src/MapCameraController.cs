/*
 * Scrolls the camera vertically by mouse or touch drag, clamped to min and max, and keeps the
 * background at one fifth of the camera's height for parallax. When the button is released with
 * snapToPoints on, a quick short swipe aims at the next stop in the swipe direction. Otherwise the
 * camera glides to the nearest entry of points, which is expected in ascending order. Start
 * restores the height from PlayerPrefs and can run an opening glide from moveMapFromPoint to
 * moveMapToPoint at onStartMoveSpeed. That glide ends when it arrives or when the button is held
 * longer than 0.2 seconds.
 */
using UnityEngine;

public class MapCameraController : MonoBehaviour {
	
	public GameObject background;
	public float dragSpeed = 1.0f;
	
	[HideInInspector]
	public float animDirection = 1.0f; 
	public float animationSpeed = 1.0f;
	public float max = 10;
	
	
	public float fSwipeTime  = 0.4f;
	public float fSwipeMinDist = 1f;
	public float fSwipeMaxDist = 10f;
	public bool fastSwipe = true;
	public float decelerationTreshold = 0.23f;
	public float vMult = 1.0f;
	public float[] points;
	public bool snapToPoints;
	public Vector3 camPos;
	public float nearestPoint;
	
	private Vector3 mouseStartPos, mousePos, cameraStartPos;
	private bool cameraDragging;
	
	public float min;
	private Vector3 origin;
	public Vector3 difference;
	
	public bool isFastSwipe;
	private float timeStamp;
	/// <summary>
	/// Replaces animationSpeed during the opening glide; defaultSpeed keeps the original and is
	/// restored when the glide ends.
	/// </summary>
	private float onStartMoveSpeed = 1.5f;
	public float mouseOffset;
	private Vector3 camMouseDownPos;
	
	public bool dragging;
	public bool mouseUPonDrag;
	public bool moveToPointOnStart;
	public float moveFrom;
	public float moveTo;
	private float defaultSpeed;
	
	public bool refresh = true;
	
	private GameObject menuController;
	private bool fastSwipeInit;
	
	// Use this for initialization
	void Start () {
		
		if(GameObject.Find("MenuController/MenuButton/OpenButton"))
		GameObject.Find("MenuController/MenuButton/OpenButton").GetComponent<FadeAndColliderSwitch>().isActive = true;
		
		menuController = GameObject.Find("MenuController");
		if(menuController){
			menuController.GetComponent<MenuBehaviour>().mapButton.GetComponent<FadeAndColliderSwitch>().maxAlpha = 0.3f;
			menuController.GetComponent<MenuBehaviour>().restartLevelButton.GetComponent<FadeAndColliderSwitch>().maxAlpha = 0.3f;
			menuController.GetComponent<MenuBehaviour>().mapButton.GetComponent<FadeAndColliderSwitch>().speed = 1.35f;
			menuController.GetComponent<MenuBehaviour>().restartLevelButton.GetComponent<FadeAndColliderSwitch>().speed = 1.35f;
		}
		
		camPos = transform.position;
		// A missing key reads as 0, so the first visit starts at height 0.
		camPos.y = PlayerPrefs.GetFloat("mapStartPoint");
		if(PlayerPrefs.GetInt("moveMapOnStart") == 1)
		moveToPointOnStart = true;
		if(moveToPointOnStart){
			moveFrom = PlayerPrefs.GetFloat("moveMapFromPoint");
			moveTo =  PlayerPrefs.GetFloat("moveMapToPoint");
			camPos.y = moveFrom;
			defaultSpeed = animationSpeed;
			animationSpeed = onStartMoveSpeed;
		}

		transform.position = camPos;
		if(background){
			// Parallax: a camera height of 10 puts the background at 2.
			setBackPos(camPos.y/5);
		}
	}
	
	void setBackPos(float pos){
		Vector3 backPos = background.transform.position;
		backPos.y = pos;
		background.transform.position = backPos;
	}
	
	// Update is called once per frame
	void Update () {

		camPos = transform.position;
		if (Input.GetButtonDown("Fire1"))
		{
			mouseOffset = 0.0f;
			mouseStartPos = GetMousePos();
			timeStamp = Time.unscaledTime;
			camMouseDownPos = transform.position;
		}
		
		if (Input.GetButton("Fire1"))
        { 
			if(moveToPointOnStart && Time.unscaledTime - timeStamp > 0.2f){
				moveToPointOnStart = false;
				animationSpeed = defaultSpeed;
			}
			dragging = true;
			// Subtracting the camera from the world mouse point gives an offset that does not
			// depend on where the camera is. Setting the camera to the press point minus that
			// offset keeps the touched spot under the finger.
			difference = GetMousePos() - transform.position;
			// Camera height at press minus the new target height, so it is positive when the
			// camera moves down. For example, pressing at 5 and dragging to 3 gives 2.
			mouseOffset = camMouseDownPos.y - (mouseStartPos.y - difference.y);
			camPos.y = mouseStartPos.y-difference.y;
			
			camPos.y = Mathf.Clamp(camPos.y, min, max);
			if(refresh){
				transform.position = camPos;
				if(background){
					setBackPos(camPos.y/5);
				}
			}
		}else if(Input.GetButtonUp("Fire1") && snapToPoints) {
			//if mouse is moving down when offset is > 0
			mouseUPonDrag = mouseOffset > 1 ? true : false; // little fix for bad mouseOffset measuring
			// A fast swipe lasts under fSwipeTime seconds and moves the camera a distance strictly
			// between fSwipeMinDist and fSwipeMaxDist.
			isFastSwipe = Time.unscaledTime - timeStamp < fSwipeTime && Mathf.Abs(mouseOffset) > fSwipeMinDist && Mathf.Abs(mouseOffset) < fSwipeMaxDist && fastSwipe ? true : false;
			if(isFastSwipe){
				fastSwipeInit = true;
				// Continues the way the camera was moving: an offset of 2 gives -1, a downward
				// glide.
				animDirection = Mathf.Sign(-mouseOffset);
				int nPoint = 0;
				if(animDirection > 0){
					// Takes the stop above the nearest one, capped at the last. With points
					// {0,5,10} and a height of 4, the nearest index is 1 and the target is 10.
					nPoint = getNearestPointIndex(camPos.y) != points.Length-1 ? getNearestPointIndex(camPos.y)+1 : points.Length-1;
				}
				if(animDirection <= 0){
					nPoint = getNearestPointIndex(camPos.y) != 0 ? getNearestPointIndex(camPos.y)-1 : 0;
				}
				if(nPoint == 0 || nPoint == points.Length-1){
					print (nPoint);
				}
				nearestPoint = points[nPoint];
				Debug.Log("FS " + nPoint);
			}
		}else{
			// After a fast swipe, isFastSwipe stays true until the next release, so the swipe
			// target is not overwritten by the nearest stop while gliding; without snapping no
			// stop is looked up.
			if(!isFastSwipe && snapToPoints){
			nearestPoint = points[getNearestPointIndex(camPos.y)];
			// During the opening glide the saved destination overrides the nearest stop.
			if(moveToPointOnStart)
			nearestPoint = moveTo;
			animDirection = Mathf.Sign(nearestPoint-camPos.y);
			}
			if(camPos.y != nearestPoint && snapToPoints){
				// Speed is proportional to the remaining distance, with decelerationTreshold as a
				// floor so the approach doesn't crawl. A gap of 4 moves at 4*vMult times
				// animationSpeed per second; a gap of 0.1 uses 0.23.
				float tmpDecTreshold = Mathf.Abs(nearestPoint - camPos.y) < decelerationTreshold ? decelerationTreshold : Mathf.Abs(nearestPoint - camPos.y);
				camPos.y += Time.deltaTime*animDirection*animationSpeed*(tmpDecTreshold*vMult);
				
				// Overshooting lands exactly on the target, so the inequality check above stops
				// further movement.
				if(camPos.y > nearestPoint && animDirection > 0 || camPos.y < nearestPoint && animDirection < 0){
					camPos.y = nearestPoint;
				}
				
				camPos.y = Mathf.Clamp(camPos.y, min, max);
				
				transform.position = camPos;
				if(background){
					setBackPos(camPos.y/5);
				}
			}
		}
		
		// Clearing the preference stops the opening glide from replaying on the next load.
		if(moveToPointOnStart && camPos.y == moveTo){
					moveToPointOnStart = false;
					animationSpeed = defaultSpeed;
					PlayerPrefs.SetInt("moveMapOnStart", 0);
				}

	}
	
	private Vector3 GetMousePos()
	{
            return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
	
	/// <summary>
	/// Returns the index of the first stop at or above the height, or the one before it if that one
	/// is strictly closer; ties go to the upper stop. Heights below all stops give 0 and heights
	/// above all give the last. With {0,5,10}, a height of 7 gives 1 because 2 &lt; 3.
	/// </summary>
	private int getNearestPointIndex(float camPos){
		for(int i = 0; i < points.Length; i++){
			if(camPos == points[i]){
				return i;
			}else if(camPos < points[i]){
				if(i == 0)
					return i;
				else if(!(camPos-points[i-1] < points[i]-camPos)){
					return i;
				}else{
					return i-1;
				}
			}else if(camPos > points[i] && i == points.Length-1){
				return i;
			}
		}
		return -1;
	}
	
}
