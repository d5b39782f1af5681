/*
 * Chooses one of two level variants at start, based on whether the stored PlayerPrefs value under
 * controlLevelKey is positive. The choice sets the completion indicator's progress key, the
 * completion circle's path and optional map end point, and the expert mode gold and silver move
 * counts. Each frame, Update lowers the indicator's progress threshold by one while the
 * modificator's CircularAnimation progress sits at the values that suit the chosen variant. Once
 * the indicator reports completion, it sends a single Unity Analytics LevelComplete event named
 * after that variant. Update relies on completedScript, which Start fills in.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class DoubleLevelKeyModificator : MonoBehaviour {
	public GameObject modificator;
	public loadLevelButton completeCircle;
	public bool changeMapPos;

	public float startMapPos;
	public float firstEndMapPos;
	public float secondEndMapPos;

	public string controlLevelKey = "PuzzleCompleted";

	public string firstKey = "HandCompleted";
	public string secondKey = "GateCompleted";

	public string firstPath = "HandPath";
	public string secondPath = "GatePath";

	public string firstAnalyticsKey = "Hand";
	public string secondAnalyticsKey = "Gate";

	// progress value to show level completed indication
	public int progressTreshold = 5;

	private bool controlLevelCompleted;
	private levelComplitedIndication completedScript;
	private bool analyticsSent;
	private MenuBehaviour menuBehaviour;

	// expert mode moves
	public int emFirstKeyGold;
	public int emFirstKeySilver;

	public int emSecondKeyGold;
	public int emSecondKeySilver;
	private ExpertMode expertMode;

	private void Start() {
		// find the level menu button
		menuBehaviour = FindObjectOfType<MenuBehaviour>();

		expertMode = FindObjectOfType<ExpertMode>();

		// PlayerPrefs.GetInt returns 0 for a missing key, so an unset control key selects the
		// first variant.
		controlLevelCompleted = PlayerPrefs.GetInt(controlLevelKey) > 0 ? true : false;
		completedScript = GetComponent<levelComplitedIndication>();

		if(changeMapPos) {
			// The start point is shared by both variants; only the end point depends on the choice
			// below.
			completeCircle.mapStartPoint = startMapPos;
		}

		if(controlLevelCompleted) { // if Control Level is completed set the corresponding key and path
			completedScript.progressKeyName = secondKey;
			completeCircle.pathName = secondPath;
			if(changeMapPos) {
				completeCircle.mapEndPoint = secondEndMapPos;
			}

			// expert mode
			if(expertMode) expertMode.goldMoves = emSecondKeyGold;
			if(expertMode) expertMode.silverMoves = emSecondKeySilver;
		} else {
			completedScript.progressKeyName = firstKey;
			completeCircle.pathName = firstPath;
			if(changeMapPos) {
				completeCircle.mapEndPoint = firstEndMapPos;
			}

			// expert mode
			if(expertMode) expertMode.goldMoves = emFirstKeyGold;
			if(expertMode) expertMode.silverMoves = emFirstKeySilver;
		}
	}

	void Update () {
		// modify level completed progress
		if(controlLevelCompleted) {
			// With progressTreshold 5, the threshold is 4 while animationProgress equals exactly 0
			// or 1, and 5 at any other value. The equality tests are exact, so progress must land
			// on those values.
			completedScript.progressTreshold = (modificator.GetComponent<CircularAnimation>().animationProgress == 0 || modificator.GetComponent<CircularAnimation>().animationProgress == 1) ? progressTreshold - 1 : progressTreshold; 
		} else {
			// In the first variant, only a progress of exactly 0.5 lowers the threshold, for
			// example from 5 to 4.
			completedScript.progressTreshold = (modificator.GetComponent<CircularAnimation>().animationProgress == 0.5f) ? progressTreshold - 1 : progressTreshold; 
		}

        // AnalyticsEvent.LevelComplete
		if(completedScript.levelCompleted && !analyticsSent && menuBehaviour) {
			string analyticsLevelKey = controlLevelCompleted ? secondAnalyticsKey : firstAnalyticsKey;

			Dictionary<string, object> dict = new Dictionary<string, object>();
			// Times are rounded to whole seconds, so 12.6 becomes 13.
			dict.Add("levelTime", Mathf.RoundToInt(completedScript.levelTimer)); // In seconds
			dict.Add("gameTime", Mathf.RoundToInt(menuBehaviour.gameTime)); // In seconds

			AnalyticsEvent.LevelComplete(analyticsLevelKey, dict);
			// This flag limits the event to once per component lifetime. Without a MenuBehaviour
			// nothing is sent, and the check repeats every frame.
			analyticsSent = true;
		}
	}
}
