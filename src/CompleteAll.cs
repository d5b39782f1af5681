/*
 * On click, sets every key in prefsKeys to 1 in PlayerPrefs, and marks each map key from the
 * HiddenStory camera controller as reached by setting the key plus "Reached" to 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompleteAll : MonoBehaviour {

    public List<string> prefsKeys = new List<string>();

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnMouseUp() {
        UnlockAll();
    }

    public void UnlockAll() {
        foreach (string key in prefsKeys) {
            PlayerPrefs.SetInt(key, 1);
        }

        // This requires a scene object named "HiddenStory" with a HiddenStoryBehaviour.
        var mapKeys = GameObject.Find("HiddenStory").GetComponent<HiddenStoryBehaviour>().hsCameraController.mapKeys;

        foreach (string key in mapKeys) {
            PlayerPrefs.SetInt(key + "Reached", 1);
        }
    }
}
