/*
 * Runs one page button of the hidden story strip. Each frame it compares the controller's
 * containerPos with points, so its icon and counter fade as the strip moves away from this page
 * and pulse while the page has unread words. Tapping the button asks the controller to animate to
 * the page, with a sound and haptics if they are enabled. refreshWordsCounter recounts found and
 * unread words and updates the number shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class HSPageButton : MonoBehaviour {
    public HSCameraController hsCamController;
    public HiddenStoryBehaviour hsBehaviourScript;

    public int pageIndex;
    public List<GameObject> hiddenStoryParts = new List<GameObject>();
    public GameObject icon;
    public GameObject counterText;
    /// <summary>
    /// 1 with the strip on this page, falling to 0 at the neighbouring page.
    /// </summary>
    float progress;
    float pos;
    float progressPoint;
    private float blinkMult = 1.5f;
    public int unreadCounter;
    public int notFoundCounter;
    public int foundCounter;
    public bool pageChacked = true;
    public Color finalColor;
    GameObject menuController;
    AlphaControl iconAC;
    AlphaControl counterTextAC;

    public bool pageCompleted;

    void Start() {
        menuController = GameObject.Find("MenuController");
        iconAC = icon.GetComponent<AlphaControl>();
        counterTextAC = counterText.GetComponent<AlphaControl>();
    }

    void Update() {
        pos = hsCamController.containerPos.x;
        progressPoint = hsCamController.points[pageIndex];
        // Measures against the neighbour on whichever side the strip is, so points needs an entry
        // on that side. For points 0, 10, 20, pageIndex 1 and pos 14, InverseLerp(20, 10, 14)
        // gives 0.6.
        if (pos - progressPoint > 0f) {
            progress = Mathf.InverseLerp(hsCamController.points[pageIndex + 1], progressPoint, pos);
        } else if (pos - progressPoint < 0f) {
            progress = Mathf.InverseLerp(hsCamController.points[pageIndex - 1], progressPoint, pos);
        } else {
            progress = 1f;
        }

        // While the page is marked unchecked, unreadCounter is cleared once the strip rests
        // exactly on this page and the icon is visible.
        if (!pageChacked) {
            if (hsCamController.containerPos.x == hsCamController.points[pageIndex]) {
                if (hsCamController.points[pageIndex] == hsCamController.nearestPoint) {
                    if (iconAC.renderAlpha > 0f) {
                        unreadCounter = 0;
                        pageChacked = true;
                    }
                }
            }
        }
        // PingPong sweeps 0→1→0 every 2/1.5 s. A page with unread words is lifted to that value
        // whenever it is fainter, so a faded icon pulses and a page in view, at progress 1, does
        // not.
        if (progress < Mathf.PingPong(Time.time * blinkMult, 1f)) {
            if (unreadCounter > 0f) {
                progress = Mathf.PingPong(Time.time * blinkMult, 1f);
            }
        }

        iconAC.relativeAlpha = Mathf.Lerp(0.5f, 1f, progress);
        // Once every word is found, the counter is hidden and the icon takes finalColor instead of
        // white, keeping its current alpha.
        counterTextAC.relativeAlpha = (notFoundCounter == 0) ? 0f : Mathf.Lerp(0.5f, 1f, progress);
        iconAC.renderColor = (notFoundCounter == 0) ? new Color(finalColor.r, finalColor.g, finalColor.b, iconAC.renderColor.a) : new Color(1f, 1f, 1f, iconAC.renderColor.a);
    }

    void OnMouseDown() {
        hsCamController.MoveToPage(pageIndex);
        // Missing PlayerPrefs keys read as 0, so sound and haptics stay off unless set to 1.
        if (PlayerPrefs.GetInt("SoundEnabled") == 1) {
            menuController.GetComponent<AudioSource>().PlayOneShot(menuController.GetComponent<MenuBehaviour>().singleButtonSound, menuController.GetComponent<MenuBehaviour>().buttonSoundVol);
        }
        if (PlayerPrefs.GetInt("HapticEnabled") == 1) {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        }
    }

    /// <summary>
    /// The found count comes from each word's FoundState key, while the unread count uses the word
    /// component's found flag. Without counterText, only unreadCounter is reset. pageCompleted is
    /// only ever set here, never cleared.
    /// </summary>
    public void refreshWordsCounter() {
        unreadCounter = 0;
        if (counterText) {
            foundCounter = 0;
            for (int k = 0; k < hiddenStoryParts.Count; k++) {
                if (PlayerPrefs.GetInt(hiddenStoryParts[k].name + "FoundState") == 1) {
                    foundCounter++;
                }
                if (hiddenStoryParts[k].GetComponent<HiddenStoryLevelWord>().found) {
                    if (PlayerPrefs.GetInt(hiddenStoryParts[k].name + "_isRead") != 1) {
                        unreadCounter++;
                    }
                }
            }
            notFoundCounter = hiddenStoryParts.Count - foundCounter;
            counterText.GetComponent<TextMesh>().text = (hiddenStoryParts.Count - foundCounter).ToString();
            if (notFoundCounter == 0) {
                pageCompleted = true;
            }
        }
    }
}
