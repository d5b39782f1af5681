/*
 * Each frame, derives the hand/gate level button's completion flags and the path visuals from
 * progress keys in PlayerPrefs.
 */
using UnityEngine;

public class MapGlobal : MonoBehaviour {
	
	public GameObject[] levelsStates;
	public GameObject HandGateWrap;
	public GameObject universePath;
	public GameObject handPath;
	public bool birdCompleted;
	public GameObject currentPath;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		
		
		HandGateWrap.GetComponent<loadLevelButton>().levelCompleted = PlayerPrefs.GetInt("HandCompleted") > 0 ? true : false;
		
		// Order matters: once the hand is done, levelCompleted is overwritten to true only while
		// the puzzle is still unfinished, and the hand path animates only then.
		if(PlayerPrefs.GetInt("HandCompleted") > 0){
			HandGateWrap.GetComponent<loadLevelButton>().levelCompleted = PlayerPrefs.GetInt("PuzzleCompleted") > 0 ? false : true;
			handPath.GetComponent<FadeSequence>().isActive = PlayerPrefs.GetInt("PuzzleCompleted") > 0 ? false : true;
			if(PlayerPrefs.GetInt("PuzzleCompleted") > 0){
				// After the puzzle, the universe path blinks down to 0.4 alpha at speed 2.4.
				universePath.GetComponent<FadeAndColliderSwitch>().minAlpha = 0.4f;
				universePath.GetComponent<FadeAndColliderSwitch>().speed = 2.4f;
				universePath.GetComponent<FadeAndColliderSwitch>().blink = true;
			}
		}
		
		// A completed gate forces levelCompleted true last, overriding the puzzle rule.
		if(PlayerPrefs.GetInt("GateCompleted") > 0){
			HandGateWrap.GetComponent<loadLevelButton>().levelCompleted = true;
		}
		HandGateWrap.GetComponent<loadLevelButton>().secondEndCompleted = PlayerPrefs.GetInt("GateCompleted") > 0 ? true : false;
		
	}
}
