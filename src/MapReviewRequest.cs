/*
 * Calls RequestReview at most once per map type across sessions, and only on a frame when the
 * camera's fade square is fully opaque. The city map qualifies immediately; the park map also
 * requires EndReached.
 */
using UnityEngine;

public class MapReviewRequest : MonoBehaviour {
	public bool cityMap, parkMap;
	
	private GameObject cameraFade;
	private bool cityMapReviewRequested, parkMapReviewRequested;
	private Renderer fadeSquareRenderer;
	private bool endReached;

	// Use this for initialization
	void Start () {
		fadeSquareRenderer = Camera.main.GetComponent<levelFadeIn>().fadeSquare.GetComponent<Renderer>();
		cameraFade = Camera.main.GetComponent<levelFadeIn>().fadeSquare;
		// The persisted flags are read once here; Update keeps the in-memory copies in step after
		// each request.
		cityMapReviewRequested = PlayerPrefs.GetInt("CityMapReviewRequested") == 1 ? true : false;
		parkMapReviewRequested = PlayerPrefs.GetInt("ParkMapReviewRequested") == 1 ? true : false;
		endReached = PlayerPrefs.GetInt("EndReached") == 1 ? true : false;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Exact comparison: any alpha other than 1, including mid-fade values, skips the frame.
		if(fadeSquareRenderer.material.color.a != 1 )
		return;
		
		if(cityMap && !cityMapReviewRequested){
			RequestReview ();
			PlayerPrefs.SetInt("CityMapReviewRequested", 1 );
			// Writing to disk immediately keeps the flag even if the app exits before PlayerPrefs
			// would otherwise save.
			PlayerPrefs.Save();
			cityMapReviewRequested = true ;
		}
		
		if(parkMap && !parkMapReviewRequested && endReached){
			RequestReview ();
			PlayerPrefs.SetInt("ParkMapReviewRequested", 1 );
			PlayerPrefs.Save();
			parkMapReviewRequested = true ;
		}
		
	}
	
	
	private void RequestReview(){
	}
}
