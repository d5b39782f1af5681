/*
 * Switches the three colour stacks and the main camera by the level's progress value, acting only
 * while Fire1 is not held. At progress 1 the cyan and yellow fade switches are turned on; at 2 the
 * three stack switch components are disabled and the camera's is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IdeaLevel : MonoBehaviour {
    float globalLevelProgress;
    public GameObject yellowStack;
    public GameObject redStack;
    public GameObject cyanStack;
    void Start() {
    }
    void Update() {
        // Read from the LevelMainProgress on this object every frame; the stages match exact
        // values only.
        globalLevelProgress = GetComponent<LevelMainProgress>().levelProgress;

        if (!Input.GetButton("Fire1")) {
            if (globalLevelProgress == 1f) {
                // Guarded on the cyan stack, so the two switches are set once rather than every
                // frame.
                if (!cyanStack.GetComponent<FadeAndColliderSwitch>().isActive) {
                    cyanStack.GetComponent<FadeAndColliderSwitch>().isActive = true;
                    yellowStack.GetComponent<FadeAndColliderSwitch>().isActive = true;
                }
            }
            if (globalLevelProgress == 2f) {
                // Runs only while the camera's switch is still disabled, so the handover happens
                // once.
                if (Camera.main.GetComponent<FadeAndColliderSwitch>().enabled == false) {
                    cyanStack.GetComponent<FadeAndColliderSwitch>().enabled = false;
                    yellowStack.GetComponent<FadeAndColliderSwitch>().enabled = false;
                    redStack.GetComponent<FadeAndColliderSwitch>().enabled = false;
                    Camera.main.GetComponent<FadeAndColliderSwitch>().enabled = true;
                }
            }
        }
    }
}
