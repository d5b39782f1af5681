/*
 * Turns every object in items on or off together, starting on only when the stored ExpertMode
 * value equals 1.
 */
using UnityEngine;

public class ExpertModeLevelOnOff : MonoBehaviour {
	public GameObject[] items;

	private void Start() {
		itemsSetActive(PlayerPrefs.GetInt("ExpertMode") == 1);
	}

	public void itemsSetActive(bool state = true) { // called by the button
        for(int i = 0; i < items.Length; i ++) {
			items[i].SetActive(state);
		}
    }
}
