/*
 * Drives the portal, which shows one part per reached page and plays the page-completion sequence.
 * pageCompleted starts the first completion clip for the front of pagesNewCompletionsIndex. Update
 * moves the sequence on each time playback reaches endAnimationProgress: it drops the index just
 * played, tints the blink circle, plays that page's line and picks the clip named by the
 * completion count plus completeClipSuffix. If seven pages are complete, the sequence ends by
 * handing over to the bonus page animator; otherwise the rotation clip for the current count
 * plays. Collider state follows whether the hidden story is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class HSPortalParts : MonoBehaviour {
    public int buttonsAmount;
    public GameObject[] parts;

    public string rotationClipSuffix;
    public string completeClipSuffix;

    public HSBonusPageButton hsBonusPageButton;

    /// <summary>
    /// Page indices whose completion still has to be animated, front first.
    /// </summary>
    public List<int> pagesNewCompletionsIndex = new List<int>();

    public HSCameraController hsCameraController;
    public HSPortalLines hsPortalLines;
    MenuController menuController;
    [HideInInspector]
    public Animator animator;
    public string clipName;
    [HideInInspector]
    public OneFramePlaybackController playbackController;
    public bool pageChacked;

    bool endCompleteSeq;

    public bool playCompleteAnim;

    public GameObject blinkCircle;
    AlphaControl blinkCircleAC;
    public int pagesNewCompletionsCount;
    public int prevPageCompletions;
    /// <summary>
    /// Number of completion clips played in the current run; added to prevPageCompletions to name
    /// the next clip.
    /// </summary>
    int animStageCount;
    float endAnimationProgress;

    public GameObject mapButton;

    public GameObject[] disableableObjects;

    public bool partsCollider;
    public bool gateCollider;

    Collider2D thisCollider;
    Collider2D mapButtonCollider;

    void Start() {
        animator = GetComponent<Animator>();
        menuController = FindObjectOfType<MenuController>();
        playbackController = GetComponent<OneFramePlaybackController>();
        if (blinkCircle) blinkCircleAC = blinkCircle.GetComponent<AlphaControl>();
        thisCollider = GetComponent<Collider2D>();
        mapButtonCollider = mapButton.GetComponent<Collider2D>();
    }

    void Update() {
        // Colliders work only while the hidden story is open; the two flags set by the sequence
        // decide which one.
        if (hsCameraController.hsBehaviourScript.isOpen) {
            thisCollider.enabled = partsCollider;
            mapButtonCollider.enabled = gateCollider;
        } else {
            thisCollider.enabled = false;
            mapButtonCollider.enabled = false;
        }

        if (playCompleteAnim) {
            // 0.075 while more clips follow, so the next stage starts early; 1 for the last clip.
            // With {4, 5, 6} queued after 2 earlier completions, clips 3 and 4 stop at 0.075 and
            // clip 5 plays to 1.
            endAnimationProgress = pagesNewCompletionsIndex.Count == 1 ? 1f : 0.075f;

            // Exact float comparison, so this fires only if playback stops exactly on the
            // requested end.
            if (playbackController.animationProgress == endAnimationProgress) {
                if (pagesNewCompletionsIndex.Count > 0) {
                    // The front entry is the page whose clip just finished.
                    pagesNewCompletionsIndex.RemoveAt(0);
                }

                if (pagesNewCompletionsIndex.Count > 1) {
                    animStageCount++;
                    blinkCircleAC.renderColor = hsPortalLines.lines[pagesNewCompletionsIndex[0]].GetComponentInChildren<SpriteRenderer>().color;
                    hsPortalLines.playOneLine(pagesNewCompletionsIndex[0]);
                    clipName = (prevPageCompletions + animStageCount) + completeClipSuffix;
                    playbackController.playPart(0f, endAnimationProgress, false, false, 0f, clipName);
                } else if (pagesNewCompletionsIndex.Count == 1) {
                    animStageCount++;
                    blinkCircleAC.renderColor = hsPortalLines.lines[pagesNewCompletionsIndex[0]].GetComponentInChildren<SpriteRenderer>().color;
                    hsPortalLines.playOneLine(pagesNewCompletionsIndex[0]);
                    clipName = (prevPageCompletions + animStageCount) + completeClipSuffix;
                    playbackController.playPart(0f, 1f, false, false, 0f, clipName);
                    if (hsCameraController.hsBehaviourScript.pagesCompleted != 7) {
                        partsCollider = true;
                        gateCollider = false;
                    }
                } else if (pagesNewCompletionsIndex.Count == 0) {
                    // Seven completed pages end the sequence at the gate: portal parts go hidden,
                    // the bonus page animator starts, and only the gate collider is enabled.
                    if (hsCameraController.hsBehaviourScript.pagesCompleted == 7) {
                        playbackController.clipName = "";
                        hsBonusPageButton.animator.enabled = true;
                        animator.Play(0);
                        disablePortalParts();
                        partsCollider = false;
                        gateCollider = true;
                    } else {
                        // Otherwise the rotation clip for the completed count plays and
                        // playCompleteAnim is cleared, which ends the sequence.
                        clipName = (hsCameraController.hsBehaviourScript.pagesCompleted) + rotationClipSuffix;
                        playbackController.playPart(0f, 1f, false, true, 0f, clipName);
                        partsCollider = true;
                        playCompleteAnim = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the first buttonsAmount parts, then realigns the lines to the rebuilt buttons.
    /// </summary>
    public void pageAdded() {
        for (int i = 0; i < parts.Length; i++) {
            parts[i].SetActive(i <= hsCameraController.buttonsAmount - 1 ? true : false);
        }
        hsPortalLines.addLine();
    }

    /// <summary>
    /// Needs a non-empty pagesNewCompletionsIndex and a blinkCircle set, since both are read before
    /// anything is checked. The portal collider is turned off for the length of the sequence.
    /// </summary>
    public void pageCompleted() {
        if (hsCameraController.hsBehaviourScript.pagesCompleted == 0) return;
        GetComponent<Collider2D>().enabled = partsCollider = false;
        blinkCircleAC.renderColor = hsPortalLines.lines[pagesNewCompletionsIndex[0]].GetComponentInChildren<SpriteRenderer>().color;
        hsPortalLines.playOneLine(pagesNewCompletionsIndex[0]);
        animStageCount = 1;
        clipName = (prevPageCompletions + animStageCount) + completeClipSuffix;
        endAnimationProgress = pagesNewCompletionsIndex.Count == 1 ? 1f : 0.075f;
        playbackController.playPart(0f, endAnimationProgress, false, false, 0f, clipName);
        playCompleteAnim = true;
    }

    /// <summary>
    /// The default hides the disableable objects and stops the animator; passing false restores
    /// them.
    /// </summary>
    public void disablePortalParts(bool state = true) {
        animator.enabled = !state;
        foreach (GameObject go in disableableObjects) {
            go.SetActive(!state);
        }
    }

    /// <summary>
    /// Returns the portal to the zero-completion rotation, with the parts clickable and the gate
    /// not.
    /// </summary>
    public void GameRestarted() {
        disablePortalParts(false);
        partsCollider = true;
        gateCollider = false;
        clipName = (0) + rotationClipSuffix;
        playbackController.playPart(0f, 1f, false, true, 0f, clipName);
    }

    /// <summary>
    /// Tapping the portal replays the lines of pages that are not yet complete.
    /// </summary>
    void OnMouseDown() {
        hsPortalLines.playAllLines();
    }
}
