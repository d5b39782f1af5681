/*
 * Each frame the unlock fader is active only when both keys hold values above 0, or when
 * levelsUnlocked is above 0, which overrides them.
 */
using UnityEngine;

public class BrainLevelMap : MonoBehaviour {
    public string firstKeyName;
    public string secondKeyName;
    public FadeAndColliderSwitch unlockLevelFader;

    void Start() {

    }

    void Update() {
        if (unlockLevelFader) {
            unlockLevelFader.isActive = PlayerPrefs.GetInt(firstKeyName) > 0 && PlayerPrefs.GetInt(secondKeyName) > 0;
        }
        if (PlayerPrefs.GetInt("levelsUnlocked") > 0 && unlockLevelFader)
        {
            unlockLevelFader.isActive = true;
        }
    }
}
