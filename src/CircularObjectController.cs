/*
 * Converts a mouse drag around a pivot into animationProgress for this object's CircularAnimation
 * and for each linked object. On release, it either returns the animation to the nearest anchor or
 * advances it to the adjacent anchor, and counts the move. Update recomputes each linked
 * animation's nearest anchor. While Fire1 is held after OnMouseDown, Update also adds the signed
 * rotation in degrees to mTotalRotation. OnMouseDrag maps that total to progress, and OnMouseUp
 * sets animDirection and oneFramePlayback and increments LevelMainProgress.moves. Start inserts
 * this GameObject at index 0 with a false reverseMove entry, so the two lists must stay the same
 * length.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircularObjectController : MonoBehaviour {

    public float dragSpeed = 1.0f;
    public float animationSpeed = 1.0f;

    /// <summary>
    /// This list runs parallel to reverseMove: reverseMove[i] inverts the drag direction for
    /// linkedObjects[i].
    /// </summary>
    public List<GameObject> linkedObjects = new List<GameObject>();
    public List<bool> reverseMove = new List<bool>();

    public float mouseMultiplier = 1.0f;

    [HideInInspector] public bool mouseDown;

    Vector3 mouseStartPos;
    Vector2 mousePrevPos;
    Vector3 mousePos;

    float animCurrStartPoint;

    public int nearestIndex;
    public float fSwipeTime = 0.3f;
    public float fSwipeMinDist = 5.0f;
    public float fSwipeMaxDist = 20.0f;
    public int mouseDownIndex;

    [HideInInspector] public float offsetSign;

    public Vector3 centerPoint;

    public float mTotalRotation;

    public Vector3 colliderPivot;
    float mouseDownAngle;

    float timeStamp;

    float mouseOffset;

    public bool fastSwipe;
    public bool animOnMouseDown;

    bool soundOnTap;

    private void Start() {
        linkedObjects.Insert(0, gameObject);
        reverseMove.Insert(0, false);
    }

    private void Update() {
        for(int i = 0; i < linkedObjects.Count; i++) {
            CircularAnimation CA = linkedObjects[i].gameObject.GetComponent<CircularAnimation>();
            // This assumes the anchors are spread evenly over 0..1. With 5 anchors and progress
            // 0.6, 0.6 * 4 = 2.4, which rounds to index 2.
            CA.nearestIndex = Mathf.RoundToInt(CA.animationProgress * (CA.anchors.Count - 1));
        }
        Vector2 centerPivot = new Vector2(colliderPivot.x, colliderPivot.y);
        if (Input.GetButton("Fire1")) {
            if (mouseDown) {
                if (GetComponent<Collider2D>().enabled) {
                    Vector2 mOSP = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Vector2.Angle gives only 0..180. Mirroring the points left of the pivot
                    // turns it into a clockwise angle from up, in the range 0..360.
                    float mouseAngle = Vector2.Angle(Vector2.up, mOSP - centerPivot);
                    if (mOSP.x < centerPivot.x) mouseAngle = 360f - mouseAngle;

                    // On the press frame, the total and the baseline angle are reset, so the first
                    // frame adds zero rotation.
                    if (Input.GetButtonDown("Fire1")) {
                        timeStamp = Time.unscaledTime;
                        mTotalRotation = 0f;
                        mouseDownAngle = mouseAngle;
                    }

                    float localAngleOffset = mouseAngle - mouseDownAngle;

                    // The per-frame delta is wrapped into -180..180 so that crossing the 0/360
                    // seam counts as a small step. For example, going from 350 to 10 gives -340,
                    // which wraps to +20.
                    if (localAngleOffset > 180.0f) {
                        localAngleOffset = localAngleOffset - 360.0f;
                    }

                    if (localAngleOffset < -180.0f) {
                        localAngleOffset = localAngleOffset + 360.0f;
                    }

                    // Adding up frame deltas, rather than storing an absolute angle, lets several
                    // full turns accumulate beyond 360.
                    mTotalRotation = mTotalRotation + localAngleOffset;
                    mouseDownAngle = mouseAngle;
                }
            }
        }
    }

    void OnMouseDown() {
        mouseDown = true;
        mouseStartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        for (int i = 0; i < linkedObjects.Count; i++) {
            CircularAnimation CA = linkedObjects[i].gameObject.GetComponent<CircularAnimation>();
            // The starting anchor and progress are captured so that OnMouseDrag and the move count
            // in OnMouseUp can measure against them.
            CA.mouseDownIndex = CA.nearestIndex;
            CA.animProgressOnMouseDown = CA.animationProgress;
            CA.soundTrigger = 0f;

            AudioSource aSource = linkedObjects[i].gameObject.GetComponent<AudioSource>();
            // soundOnTap is never reset, so only the first disabled AudioSource found is ever
            // enabled by this component.
            if (!soundOnTap && aSource && !aSource.enabled) {
                soundOnTap = true;
                aSource.enabled = true;
            }
        }

        // If the first linked animation is still playing, dragging continues from its current
        // progress; otherwise it starts from the anchor at mouseDownIndex.
        animOnMouseDown = linkedObjects[0].gameObject.GetComponent<CircularAnimation>().oneFramePlayback ? false : true;

    }

    void OnMouseUp() {
        mouseDown = false;
        if (Mathf.Abs(mTotalRotation * mouseMultiplier) >= 0.0f) {
            // A fast swipe means release within fSwipeTime unscaled seconds and a scaled rotation
            // strictly between the minimum and maximum distances. With the defaults, that is under
            // 0.3 s and between 5 and 20.
            fastSwipe = Time.unscaledTime - timeStamp < fSwipeTime
                && Mathf.Abs(mouseOffset) > fSwipeMinDist
                && Mathf.Abs(mouseOffset) < fSwipeMaxDist;

            for (int i = 0; i < linkedObjects.Count; i++) {
                CircularAnimation CA = linkedObjects[i].gameObject.GetComponent<CircularAnimation>();
                // Objects resting exactly on their anchor get no playback change.
                if (CA.animationProgress != CA.anchors[CA.nearestIndex]) {

                    // The sign is positive when progress has passed the nearest anchor in the
                    // increasing direction.
                    offsetSign = Mathf.Sign(CA.animationProgress - CA.anchors[CA.nearestIndex]);

                    if (fastSwipe) {
                        nearestIndex = CA.nearestIndex;
                        CA.nearestIndex = (offsetSign > 0) ? nearestIndex + 1 : nearestIndex - 1;

                        if (offsetSign > 0) {
                            // Indices wrap around the ring of anchors. For example, with 4
                            // anchors, index 3 moving forward goes to 0, and index 0 moving back
                            // goes to 3.
                            CA.nearestIndex = (nearestIndex == CA.anchors.Count - 1) ? 0 : nearestIndex + 1;
                        } else {
                            CA.nearestIndex = (nearestIndex == 0) ? CA.anchors.Count - 1 : nearestIndex - 1;
                        }

                        CA.animDirection = offsetSign;
                        CA.oneFramePlayback = false;
                    } else {
                        // On a slow release, the direction is inverted so the animation returns to
                        // the nearest anchor.
                        CA.animDirection = -offsetSign;
                        CA.oneFramePlayback = false;
                    }
                }
            }
            // Every fast swipe counts as a move. A slow release counts only if the first object's
            // nearest anchor differs from the one at press.
            if (fastSwipe) {
                Camera.main.GetComponent<LevelMainProgress>().moves += 1;
            } else {
                if (linkedObjects[0].gameObject.GetComponent<CircularAnimation>().nearestIndex != 
                    linkedObjects[0].gameObject.GetComponent<CircularAnimation>().mouseDownIndex) {
                    Camera.main.GetComponent<LevelMainProgress>().moves += 1;
                }
            }
        }

    }

    void OnMouseDrag() {
        mouseDown = true;
        mouseOffset = mTotalRotation * mouseMultiplier;
        
        for(int i = 0; i < linkedObjects.Count; i++) {
            CircularAnimation CA = linkedObjects[i].gameObject.GetComponent<CircularAnimation>();

            float offset = reverseMove[i] ? -mouseOffset : mouseOffset;

            // Dividing by 50 scales degrees to progress. For example, 25 degrees with multiplier 1
            // and dragSpeed 1 adds 0.5.
            float currentAnimationProgress = animOnMouseDown
                ? CA.animProgressOnMouseDown + offset * dragSpeed / 50f
                : CA.anchors[CA.mouseDownIndex] + offset * dragSpeed / 50f;

            // C# % keeps the sign of the dividend, so negative values are shifted up by 1 to wrap
            // into the range: -0.3 becomes 0.7, and 1.2 becomes 0.2. Results are rounded to four
            // decimals.
            if (currentAnimationProgress < 0f) {
                CA.animationProgress = roundFloat(1.0f + (currentAnimationProgress % 1), 4);
            } else {
                CA.animationProgress = roundFloat(currentAnimationProgress % 1, 4);
            }
        }
    }

    float roundFloat(float data, int digits = 0) {
        return Mathf.Round(data * Mathf.Pow(10, digits)) / Mathf.Pow(10, digits);
    }

    float getMouseAngleOffset() {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        float angleOffset = getAngle(mousePosition,colliderPivot) - getAngle(mousePrevPos,colliderPivot);
        return angleOffset;
    }

    /// <summary>
    /// Measures the angle counterclockwise from +x in the range 0..360, ignoring z. This differs
    /// from the clockwise, up-based angle used in Update.
    /// </summary>
    float getAngle(Vector3 position,Vector3 pivot) {
        Vector3 direction = position - pivot;
        direction.z = 0;
        direction.Normalize();
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        if (angle < 0) {
            angle += 360;
        }
        return angle;
    }
}
