/*
 * Switches a swipe stack's background animation and sound on or off when a circular animation
 * reaches set progress points. Start appends one snapshot per item to defaultValues, holding the
 * sound and animation flags each target had before any item was applied. Every frame, Update
 * compares the controller's animationProgress with each item's progress. On a match it writes that
 * item's flags into the target's SwipeStackNewBehaviour and into the swipeObjectAnimation on that
 * component's background object.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandleAnimAndSoundControl : MonoBehaviour {

    public List<HandleAnimAndSoundControlItem> items = new List<HandleAnimAndSoundControlItem>();
    int activeIndex = -1;

    /// <summary>
    /// Start appends to this list in the same order as items, so after any Inspector-set entries,
    /// entry n + i matches items[i].
    /// </summary>
    public List<HandleAnimAndSoundControlItem> defaultValues = new List<HandleAnimAndSoundControlItem>();


    public CircularAnimation controller;

    // Use this for initialization
    void Start() {
        for (int i = 0; i < items.Count; i++) {
            defaultValues.Add(new HandleAnimAndSoundControlItem(
                            items[i].target,
                            items[i].progress,
                            items[i].target.GetComponent<SwipeStackNewBehaviour>().backgroundObject.GetComponent<swipeObjectAnimation>().playSound,
                            items[i].target.GetComponent<SwipeStackNewBehaviour>().animateBackground
                ));
        }
    }

    // Update is called once per frame
    void Update() {
        for (int i = 0; i < items.Count; i++) {
            // This is an exact float comparison, so an item applies only on frames where
            // animationProgress equals its progress exactly. Because of the break, only the first
            // matching item is applied in a frame.
            if (controller.animationProgress == items[i].progress) {
                items[i].target.GetComponent<SwipeStackNewBehaviour>().animateBackground = items[i].playHandleAnim;
                items[i].target.GetComponent<SwipeStackNewBehaviour>().backgroundObject.GetComponent<swipeObjectAnimation>().playSound = items[i].playHandleSound;
                break;
            }
        }
    }
}

[System.Serializable]
public class HandleAnimAndSoundControlItem {
    public GameObject target;
    public float progress;
    public bool playHandleSound;
    public bool playHandleAnim;

    public HandleAnimAndSoundControlItem(GameObject itemTarget, float itemProgress, bool itemPlayHandleSound, bool itemPlayHandleAnim) {
        target = itemTarget;
        progress = itemProgress;
        playHandleSound = itemPlayHandleSound;
        playHandleAnim = itemPlayHandleAnim;
    }

    public HandleAnimAndSoundControlItem() {
    }

}
