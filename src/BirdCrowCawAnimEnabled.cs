/*
 * Each frame, enables the Animator only while the saved sound setting is on and the level is not
 * completed.
 */
using UnityEngine;

public class BirdCrowCawAnimEnabled : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		GetComponent<Animator>().enabled = (PlayerPrefs.GetInt("SoundEnabled") == 1 && Camera.main.GetComponent<levelComplitedIndication>().levelCompleted == false);
	}
}
