/*
 * At start, a map button whose PlayerPrefs key equals 1 is shown at half alpha with
 * BlinkPathOnClick enabled. Otherwise, including when the key is missing and reads as 0, it gets
 * alpha 0 and blinking is disabled.
 */
using UnityEngine;

public class DimedMapButton : MonoBehaviour {

    public string key;

    private void Start() {
        GetComponent<FadeAndColliderSwitch>().minAlpha = PlayerPrefs.GetInt(key) == 1 ? 0.5f : 0f;
        foreach (GameObject go in GetComponent<FadeAndColliderSwitch>().fadeObjects) {
            go.GetComponent<AlphaControl>().renderAlpha = PlayerPrefs.GetInt(key) == 1 ? 0.5f : 0f;
        }
        GetComponent<BlinkPathOnClick>().enabled = PlayerPrefs.GetInt(key) == 1 ? true : false;
    }

    // Update is called once per frame
    void Update() {
		
	}
}
