/*
 * Holds the portal lines, one for each page after the first. addLine shows one line per reached
 * page and lines each one up under its page button. The play methods run their clips through
 * OneFramePlaybackController, either one line at a time or all lines for incomplete pages with a
 * stagger.
 */
using System.Collections.Generic;
using UnityEngine;

public class HSPortalLines : MonoBehaviour {
    public GameObject[] lines;
    public HSCameraController hsCameraController;
    public HiddenStoryBackButton backButtonScript;
    public float delay = 0.1f;

    List<GameObject> animlines = new List<GameObject>();

    void Start() {

    }

    void Update() {

    }

    public void playOneLine(int index) {
        lines[index].GetComponent<OneFramePlaybackController>().playPart(0f, 1f, false, false, 0f, null);
    }

    /// <summary>
    /// Picks active lines whose character in the back button's completeness string is "0", so that
    /// string must be at least as long as lines. Starts are staggered by delay·(n+1): with 0.1 they
    /// begin at 0.1, 0.2, 0.3 s.
    /// </summary>
    public void playAllLines() {
        animlines.Clear();
        for (int i = 0; i < lines.Length; i++) {
            if (lines[i].activeSelf && backButtonScript.newHSPagesСompleteness.Substring(i, 1) == "0") {
                animlines.Add(lines[i]);
            }
        }
        for (int i = 0; i < animlines.Count; i++) {
            animlines[i].GetComponent<OneFramePlaybackController>().playPart(0f, 1f, false, false, delay * (i + 1), null);
        }
    }

    /// <summary>
    /// Line i takes the x of buttons[i + 1], so buttons needs one more entry than lines. Only the
    /// first buttonsAmount lines are shown.
    /// </summary>
    public void addLine() {
        for (int i = 0; i < lines.Length; i++) {
            lines[i].SetActive(i <= hsCameraController.buttonsAmount - 1 ? true : false);
            lines[i].transform.localPosition = new Vector3(hsCameraController.buttons[i + 1].transform.localPosition.x, lines[i].transform.localPosition.y, lines[i].transform.localPosition.z);
        }
    }
}
