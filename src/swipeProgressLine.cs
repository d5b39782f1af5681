/*
 * Lets a horizontal drag scrub progress, a value from 0 to maxProgress whose whole numbers are
 * resting positions. On release, progress glides at animSpeed per second to a whole number: the
 * nearest one, or one step from the press value in the drag direction after a fast swipe. During
 * the drag a background swipeObjectAnimation is frozen and scrubbed by the same change; during the
 * glide it plays freely in the matching direction. Update reads the button directly, gated by
 * onMouse, which the mouse callbacks set and clear.
 */
using UnityEngine;

public class swipeProgressLine : MonoBehaviour
{
    public GameObject background;
    public float backgroundAnimationSpeed = 1f;

    private float backAnimStartProgress = 0.5f;

    public float maxProgress = 1f;
    public float dragSpeed = 1f;
    public float animSpeed = 0.01f;

    private Vector3 mouseStartPos;
    private Vector3 mousePos;
    public float mouseOffset;
    public float mouseMaxOffset;
	public bool reverseMode;

	private Animator backAnimator;
    private float backAnimProgress;
    public float progress;
    public float mouseDownProgress;
    public float nearestPoint;
    public float sign;

    //---
    public float fSwipeTime = .3f;
    public float fSwipeMinDist = 5f;
    public float fSwipeMaxDist = 35f;
    public bool fastSwipe;
    float timeStamp;

    void Start()
    {
        backAnimProgress = backAnimStartProgress;
        backAnimator = background.GetComponent<Animator>();
        backAnimator.speed = 0;
        backAnimator.Play(0, 0, backAnimProgress);
    }

    void Update()
    {
        // Runs every frame the button is up until progress lands on its target, recomputing the
        // target each time; OnMouseUp takes the first step.
        if (!Input.GetButton("Fire1"))
        {
            if (progress != nearestPoint)
            {
                if (fastSwipe)
                {
                    nearestPoint = mouseOffset > 0 ? mouseDownProgress + 1f : mouseDownProgress - 1f;
                    nearestPoint = Mathf.Clamp(nearestPoint, 0f, maxProgress);
                    sign = mouseOffset > 0 ? 1 : -1;
                }
                else
                {
                    // Without a fast swipe the target is the rounded progress: 2.4 gives 2 and
                    // sign -1.
                    nearestPoint = Mathf.RoundToInt(progress);
                    sign = Mathf.Sign(nearestPoint - progress);
                }

                //-----------------------------------------

                progress = roundFloat(progress + sign * animSpeed * Time.deltaTime, 4);
                // Clamping to the side of the target being approached stops a step from
                // overshooting: stepping past 3 from 2.9995 lands exactly on 3.
                progress = sign > 0 ? Mathf.Clamp(progress, nearestPoint - 1, nearestPoint) : Mathf.Clamp(progress, nearestPoint, nearestPoint + 1);

                //-----------------------------------------

                if (progress != nearestPoint)
                {
                    // The background plays opposite to sign until progress arrives.
                    background.GetComponent<swipeObjectAnimation>().animationSpeed = -sign * backgroundAnimationSpeed;
                    background.GetComponent<swipeObjectAnimation>().oneFramePlayback = false;
                }
            }
        }

        if (Input.GetButtonDown("Fire1") && onMouse)
        {
            // Captures the drag base: the start position in world units, the progress, the time
            // for the fast-swipe test, and the background's progress, which is then frozen so the
            // drag can set it directly.
            mouseStartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mouseDownProgress = progress;
            timeStamp = Time.unscaledTime;
            backAnimStartProgress = background.GetComponent<swipeObjectAnimation>().animationProgress;
            background.GetComponent<swipeObjectAnimation>().animationSpeed = 1f * backgroundAnimationSpeed;
            background.GetComponent<swipeObjectAnimation>().oneFramePlayback = true;
        }

        if (Input.GetButton("Fire1") && onMouse)
        {
            Vector3 currentMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // World-space x distance scaled by 0.1: dragging 20 units right gives 2, so progress 1
            // becomes 3 at dragSpeed 1, then is clamped to 0..maxProgress.
            mouseOffset = (currentMousePos.x - mouseStartPos.x) * 0.1f;
			if (reverseMode) {
				mouseOffset = -mouseOffset;
			}
            mouseOffset = Mathf.Clamp(mouseOffset, -mouseMaxOffset, mouseMaxOffset);
            progress = roundFloat(mouseDownProgress + mouseOffset * dragSpeed, 4);
            progress = Mathf.Clamp(progress, 0f, maxProgress);

            // ---------------------------------------
            backAnimProgress = backAnimStartProgress + (reverseMode ? -progress : progress) - (reverseMode ? -mouseDownProgress : mouseDownProgress);
            // When the background leaves 0..1, the base shifts by one, wrapping it from the next
            // hold frame on; the value written this frame is not wrapped.
            if (backAnimProgress > 1f) backAnimStartProgress -= 1f;
            if (backAnimProgress < 0f) backAnimStartProgress += 1f;

            if (background)
                background.GetComponent<swipeObjectAnimation>().animationProgress = backAnimProgress;
        }

    }
    bool onMouse;

    void OnMouseDown()
    {
        onMouse = true;
    }

    void OnMouseDrag()
    {
        onMouse = true;
    }

    void OnMouseUp()
    {
        onMouse = false;

        // Same fast-swipe test as SwipeStack: a release within fSwipeTime with |offset| strictly
        // between the bounds, where offsets are world units times 0.1.
        fastSwipe = (((Time.unscaledTime - timeStamp) < fSwipeTime) && (Mathf.Abs(mouseOffset) > fSwipeMinDist && Mathf.Abs(mouseOffset) < fSwipeMaxDist)) ? true : false;

        if (progress != nearestPoint)
        {
            if (fastSwipe)
            {
                nearestPoint = mouseOffset > 0 ? mouseDownProgress + 1f : mouseDownProgress - 1f;
                nearestPoint = Mathf.Clamp(nearestPoint, 0f, maxProgress);
                sign = mouseOffset > 0 ? 1 : -1;
            }
            else
            {
                nearestPoint = Mathf.RoundToInt(progress);
                sign = Mathf.Sign(nearestPoint - progress);
            }

            //-----------------------------------------

            progress = roundFloat(progress + sign * animSpeed * Time.deltaTime, 4);
            progress = sign > 0 ? Mathf.Clamp(progress, nearestPoint - 1, nearestPoint) : Mathf.Clamp(progress, nearestPoint, nearestPoint + 1);

            //-----------------------------------------

            if (progress != nearestPoint)
            {
                background.GetComponent<swipeObjectAnimation>().animationSpeed = -sign * backgroundAnimationSpeed;
                background.GetComponent<swipeObjectAnimation>().oneFramePlayback = false;
            }
        }
    }



    float getMouseOffset()
    {
        return (new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10).x - mouseStartPos.x) / (Screen.width * 0.01f);
    }

    float roundFloat(float data, int digits = 0)
    {
        // Rounds to digits decimal places: 1.23456 with 4 gives 1.2346.
        return Mathf.Round(data * Mathf.Pow(10, digits)) / Mathf.Pow(10, digits);
    }
}
