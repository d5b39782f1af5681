/*
 * Links a level word to its hidden story entry by name, searching only page button 1's parts,
 * where the last matching name wins. Tapping the word jumps the story strip to page 0 with no
 * animation.
 */
using UnityEngine;

public class HSWordForceRefresh : MonoBehaviour {
    HiddenStoryLevelWord wordScript;
    public bool changeHSPage;

    void Start() {
        wordScript = GetComponent<HiddenStoryLevelWord>();
        // No lookup happens without a hiddenStory reference.
        if (wordScript.hiddenStory) {
            foreach (GameObject wordObj in wordScript.hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.buttons[1].GetComponent<HSPageButton>().hiddenStoryParts) {
                if (wordScript.hiddenStoryWordName == wordObj.name) {
                    wordScript.hiddenStoryWord = wordObj;
                }
            }
        }
    }

    void Update() {

    }

    void OnMouseDown() {
        // InstantMove only queues the jump; the controller applies it on its next frame without a
        // drag.
        wordScript.hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.InstantMove(0);
    }
}
