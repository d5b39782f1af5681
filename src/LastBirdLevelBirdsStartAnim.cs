/*
 * Holds a bird animation frozen while a wrap object follows the player's rotation of a control,
 * then releases the animation once the rotation passes a threshold. The controller object may
 * carry a CircularObjectController or a SwipeStackNewBehaviour, and each frame the code reads its
 * mTotalRotation and mouseDown. While the animation is held, the wrap is turned opposite to each
 * change in rotation, tracked through prevRotation. Letting go undoes the accumulated turn and
 * zeroes the controller's total.
 */
using UnityEngine;

public class LastBirdLevelBirdsStartAnim : MonoBehaviour {

    /// <summary>
    /// This is compared with the absolute total rotation, so turning either way past 1.8 starts the
    /// animation.
    /// </summary>
    public float treshold = 1.8f;

    public GameObject controller;
    public GameObject wrap;
    private float prevRotation;
    private bool rotate = true;

    // Use this for initialization
    void Start() {
        // A speed of 0 holds the Animator in place until the threshold is crossed.
        GetComponent<Animator>().speed = 0;
    }

    // Update is called once per frame
    void Update() {
        if (controller.GetComponent<CircularObjectController>() && Mathf.Abs(controller.GetComponent<CircularObjectController>().mTotalRotation) > treshold ||
            controller.GetComponent<SwipeStackNewBehaviour>() && Mathf.Abs(controller.GetComponent<SwipeStackNewBehaviour>().mTotalRotation) > treshold
            ) {
            GetComponent<Animator>().speed = 1;
            if (rotate) {
                // The wrap has been turned by -prevRotation in total, so rotating by prevRotation
                // undoes it. rotate then stays false, so this happens only once.
                wrap.transform.Rotate(0, 0, prevRotation);
            }
            rotate = false;
        } else {
            if (rotate) {
                if (controller.GetComponent<CircularObjectController>()) {

                    if (controller.GetComponent<CircularObjectController>().mouseDown) {
                        // Example: when the total goes from 0.5 to 0.8, the wrap turns by -0.3 and
                        // prevRotation becomes 0.8.
                        wrap.transform.Rotate(0, 0, -(controller.GetComponent<CircularObjectController>().mTotalRotation - prevRotation));
                        prevRotation = controller.GetComponent<CircularObjectController>().mTotalRotation;
                    } else {
                        wrap.transform.Rotate(0, 0, prevRotation);
                        // Zeroing the controller's total on release makes a new drag start again
                        // from 0 toward the threshold.
                        controller.GetComponent<CircularObjectController>().mTotalRotation = 0;
                        prevRotation = 0;
                    }

                } else if (controller.GetComponent<SwipeStackNewBehaviour>()) {

                    if (controller.GetComponent<SwipeStackNewBehaviour>().mouseDown) {
                        wrap.transform.Rotate(0, 0, -(controller.GetComponent<SwipeStackNewBehaviour>().mTotalRotation - prevRotation));
                        prevRotation = controller.GetComponent<SwipeStackNewBehaviour>().mTotalRotation;
                    } else {
                        wrap.transform.Rotate(0, 0, prevRotation);
                        controller.GetComponent<SwipeStackNewBehaviour>().mTotalRotation = 0;
                        prevRotation = 0;
                    }
                }
            }

        }



    }
}
