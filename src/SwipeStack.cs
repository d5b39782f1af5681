/*
 * Turns a circular drag around colliderPivot into swipes through a looping list of items, each
 * driven by a swipeObjectAnimation. Update sums the pointer's signed rotation in degrees while the
 * button is held. OnMouseDown snapshots every item's progress, and OnMouseDrag turns the rotation
 * into an offset and, through newSwipeObject, scrubs the current item and steps to a neighbour
 * when progress leaves 0..1. OnMouseUp then classifies the gesture as a fast swipe, a tap or a
 * slow drag before calling finishSwipe. Each mouse handler repeats its work on every stack in
 * linkedObjects, which includes this one after Start, so linked stacks move together.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwipeStack : MonoBehaviour
{

    public GameObject backgroundObject;
    public float backgroundAnimationSpeed = 1f;
    public bool animateBackground = false;

    [HideInInspector]
    public bool reverseMovement;

    [HideInInspector]
    public int currentItemIndex;
    [HideInInspector]
    public GameObject currentItem;
    [HideInInspector]
    public swipeObjectAnimation currentChildScript;

    //------------------------------------------------------------------

    SwipeStack cos;

    /// <summary>
    /// Items cycled through. Index arithmetic wraps both ways, so moving back from index 0 lands on
    /// the last item. Start reads items[0], so the list must not be empty.
    /// </summary>
    public List<GameObject> items = new List<GameObject>();

    /// <summary>
    /// Divisor that turns a drag offset into animation progress: an offset of 160 at dragSpeed 1
    /// moves one whole item, from progress 0 to 1.
    /// </summary>
    public float oldMouseMultiplier = 160.0f;

    //------------------------------------------------------------------

    public int amountOfFrames = 80;

    //------------------------------------------------------------------

    Vector3 mouseStartPos, mousePos;

    int startFrame;
    float frameIndex;
    public float normalizedFrameIndex;

    //------------------------------------------------------------------

    public float dragSpeed = 1f;
    public float animationSpeed = 1f;

    public float startAnimPosition = 0.5f;

    //------------------------------------------------------------------

    public List<GameObject> linkedObjects = new List<GameObject>();
    /// <summary>
    /// Parallel to linkedObjects by index; a true entry makes that stack move opposite to the drag.
    /// </summary>
    public List<bool> reverseMove = new List<bool>();

    //------------------------------------------------------------------

    private float levelProgress;

    private float mouseLastSpeed;
    private Camera mainCamera;
    private MainCameraScript mainCameraScript;

	public float localLevelProgress;

    //------------------------------

    public int stepsCounter;
    int prevCurrentItemIndex;

    /// <summary>
    /// Half-width of the band around an item's stopPoint. On release, progress at or beyond
    /// stopPoint ± this value switches items; inside it the item settles.
    /// </summary>
    public float centerMagZone = 0.1f;
    public bool delAfterStep;
    public bool viewAll;
    /// <summary>
    /// Counts removals made by the viewAll and delAfterStep handling; the viewAll trimming runs
    /// only while it is below 2.
    /// </summary>
    int delCounter = 0;
    //------------------------------------------

    public float mTotalRotation;

    /// <summary>
    /// Converts accumulated degrees into offset units. Clockwise rotation increases the measured
    /// angle, so at -0.4 a quarter turn clockwise (90) gives -36, which at dragSpeed 1 lowers
    /// progress by 36/160 = 0.225.
    /// </summary>
    public float mouseMultiplier = -0.4f;

    //------------------------------------------
    public Vector2 colliderPivot;

    float mouseDownAngle;

    void Awake()
    {
    }

    void Start()
    {
        // чтобы не делать отдельного класса для добавления SWIPE объекта в общий массив объектов
        // добавление выполняется уже на этапе выполнения скрипта т.е. если в режиме редактирования добавить переменную "глобал.оббъект со скриптом"
        // то перейдя в режим игры в массиве появится ссылку на объект со скриптом (сделал так для того чтобы не перинимать игровой объект со скриптом)

        linkedObjects.Insert(0, gameObject);
        // Keeps reverseMove aligned with linkedObjects; this stack itself is never reversed.
        reverseMove.Insert(0, false);

        // Integer division: 80 frames gives a start frame of 40, the middle.
        startFrame = amountOfFrames / 2;

        currentItemIndex = 0;
        // items must hold at least one object with a swipeObjectAnimation, or these lookups fail.
        currentItem = items[currentItemIndex];
        currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();

        currentChildScript.animationProgress = startAnimPosition;

        // ----------------

    }

    /// <summary>
    /// Runs on every stack whenever the button is down, whether or not the press began on its
    /// collider, and sums frame-to-frame angle changes into mTotalRotation.
    /// </summary>
    void Update()
    {
        Vector2 colPivot = new Vector2(colliderPivot.x, colliderPivot.y);

        if (Input.GetButton("Fire1"))
        {
            Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Vector2.Angle is unsigned (0 to 180); mirroring the left half to 360 - angle makes
            // the measure run clockwise from straight up all the way round.
            float angle = Vector2.Angle(Vector2.up, mouseWorldPos - colPivot);

            if (mouseWorldPos.x < colPivot.x)
                angle = 360f - angle;

            // On the press frame the reference angle equals the current one, so the first delta is
            // zero. timeStamp is what OnMouseUp uses to time a fast swipe.
            if (Input.GetButtonDown("Fire1"))
            {
                timeStamp = Time.unscaledTime;
                stepsCounter = 0;
                mTotalRotation = 0f;
                mouseDownAngle = angle;
            }

            float turningAngle = angle - mouseDownAngle;

            // Wraps the delta into -180..180 so crossing the top does not jump: going from 350 to
            // 10 gives -340, corrected to +20.
            if (turningAngle > 180) turningAngle -= 360;
            if (turningAngle < -180) turningAngle += 360;

            mTotalRotation += turningAngle;

            // Storing the current angle makes the next delta frame-to-frame rather than measured
            // from the press.
            mouseDownAngle = angle;
        }
    }

    /// <summary>
    /// Prepares every linked stack for a drag. currObjectAnimOnMouseDown records whether the
    /// current item was still playing freely. Each item's progress is copied into
    /// mouseDownAnimProgress, the base that OnMouseDrag adds offsets to. Freezing the current item
    /// lets the drag set its progress directly.
    /// </summary>
    void OnMouseDown()
    {

        for (int i = 0; i < linkedObjects.Count; i++)
        {
            cos = linkedObjects[i].GetComponent<SwipeStack>();

            cos.currObjectAnimOnMouseDown = !cos.currentChildScript.oneFramePlayback;

            for (int j = 0; j < cos.items.Count; j++)
            {
                swipeObjectAnimation itemScript = cos.items[j].GetComponent<swipeObjectAnimation>();
                itemScript.mouseDownAnimProgress = itemScript.animationProgress;
            }

            cos.currentChildScript.oneFramePlayback = true;
            cos.mouseStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10);

            // Frame base for swipeObject: progress 0.5 over 80 frames gives frame 40.
            cos.startFrame = Mathf.RoundToInt(cos.currentChildScript.animationProgress * cos.amountOfFrames);

            // Each linked stack takes its own background, if it has one, as its base.
            if (cos.backgroundObject)
                cos.mouseDownBackAnimProgress = cos.backgroundObject.GetComponent<swipeObjectAnimation>().animationProgress;
        }
    }

    /// <summary>
    /// Fast-swipe thresholds: seconds from press to release, then strict lower and upper bounds on
    /// the absolute offset at release.
    /// </summary>
    public float fSwipeTime = .3f;
    public float fSwipeMinDist = 5f;
    public float fSwipeMaxDist = 35f;
    public bool fastSwipe;
    float timeStamp;

    float mouseOffset;

    // ---

    float prevMouseOffset;

    float levelProgressResult;

    float mouseDownBackAnimProgress;

    public bool currObjectAnimOnMouseDown;
    public bool fastSwipeOnAnim;

    void OnMouseUp()
    {
        // A fast swipe is a release within fSwipeTime unscaled seconds of the press with |offset|
        // strictly between the bounds: 0.2 s with offset -20 qualifies, but offset -40 does not.
        fastSwipe = (((Time.unscaledTime - timeStamp) < fSwipeTime) && (Mathf.Abs(mouseOffset) > fSwipeMinDist && Mathf.Abs(mouseOffset) < fSwipeMaxDist)) ? true : false;

        // A fast swipe that began while the item was still playing makes finishSwipe leave that
        // playback running.
        fastSwipeOnAnim = (fastSwipe && currObjectAnimOnMouseDown) ? true : false;

        // The driving stack's flags and step count are copied to every linked stack before each
        // finishes, so all decide alike. Each stack still uses its own mouseOffset, already
        // sign-flipped by OnMouseDrag.
        for (int i = 0; i < linkedObjects.Count; i++)
        {
            cos = linkedObjects[i].GetComponent<SwipeStack>();
            cos.fastSwipe = fastSwipe;
            cos.fastSwipeOnAnim = fastSwipeOnAnim;
            cos.stepsCounter = stepsCounter;
            cos.finishSwipe();
        }
    }

	public void finishSwipe() {
		// A movement whose offset rounds to zero counts as a tap: 1 degree at -0.4 gives -0.4,
		// rounding to 0, so the item is just released to play at its current speed.
		if (fastSwipeOnAnim || Mathf.Abs(Mathf.RoundToInt(mTotalRotation * mouseMultiplier)) < 1) {
			currentChildScript.oneFramePlayback = false;
			return;
		}

        // The decisions below compare against the current item's stopPoint; an item resting
        // exactly on it is left untouched by the switch logic.
        float target = currentChildScript.stopPoint;

        // On the first two finishes, trims items according to which side of the stop band the
        // frame position lies. delCounter advances on each pass, even when nothing was removed.
        if (viewAll)
        {
            if (delCounter < 2)
            {
                if (normalizedFrameIndex <= target - centerMagZone)
                {
                    if (delCounter == 0)
                    {
                        // Removing index 0 shifts every later item down one, hence the index
                        // decrement; removing the last item shifts nothing.
                        items.RemoveAt(0);
                        items.RemoveAt(items.Count - 1);
                        currentItemIndex--;
                    }
                    else
                    {
                        items.RemoveAt(items.Count - 1);
                    }
                }
                else  if (normalizedFrameIndex >= target + centerMagZone)
                {
                    if (delCounter == 0)
                    {
                        items.RemoveAt(0);
                    }
                    else
                    {
                        items.RemoveAt(1);
                    }
                }
                delCounter++;
            }
        }

        // finishCheckSwitch
        if (currentChildScript.animationProgress != currentChildScript.stopPoint)
        {
            // && binds tighter than ||. The stack switches forward on a fast swipe with negative
            // offset, or when progress is at or below the band's lower edge and no item boundary
            // was crossed during the drag. With stopPoint 0.5 and zone 0.1, progress 0.35 switches
            // but 0.45 does not.
            if (fastSwipe && mouseOffset < 0 || currentChildScript.animationProgress <= target - centerMagZone && stepsCounter == 0)
            {
                // The outgoing item plays toward 0 while the incoming one starts at 1 and plays
                // down, so both move the same way.
                currentChildScript.animationSpeed = -1f * animationSpeed;
                currentChildScript.oneFramePlayback = false;

                // ------------
                if (delAfterStep)
                {
                    delCounter++;
                    delAfterStep = false;
                    // Stepping the index back after removal makes the following +1 land on the
                    // item that slid into the slot: removing index 2 leaves 1, then 2 again.
                    items.RemoveAt(currentItemIndex);
                    currentItemIndex--;
                }

                // Wraps forward, from the last index to 0.
                currentItemIndex = (currentItemIndex + 1) % items.Count;

                {
                    currentItem = items[currentItemIndex];
                    currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
                    currentChildScript.animationProgress = 1;

                    currentChildScript.animationSpeed = -1f * animationSpeed;
                    currentChildScript.oneFramePlayback = false;

                if (animateBackground && backgroundObject)
                {
                    backgroundObject.GetComponent<swipeObjectAnimation>().animationSpeed = -1f * backgroundAnimationSpeed;
                    backgroundObject.GetComponent<swipeObjectAnimation>().oneFramePlayback = false;
                }
                }
                // ---------------
            }
            else if (fastSwipe && mouseOffset > 0 || currentChildScript.animationProgress >= target + centerMagZone && stepsCounter == 0)
            {
                // Mirror case: the outgoing item plays toward 1 and the previous item enters from
                // 0 playing up. Removal needs no index correction here, because the decrement
                // below already reaches the preceding item.
                currentChildScript.animationSpeed = 1f * animationSpeed;
                currentChildScript.oneFramePlayback = false;
                // ------------
                if (delAfterStep)
                {
                    delCounter++;
                    delAfterStep = false;
                    items.RemoveAt(currentItemIndex);
                }

                // Moving back from 0 wraps to the last item.
                if (currentItemIndex == 0)
                    currentItemIndex = items.Count - 1;
                else
                    currentItemIndex--;

                {
                    currentItem = items[currentItemIndex];
                    currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
                    currentChildScript.animationProgress = 0;

                    currentChildScript.animationSpeed = 1f * animationSpeed;
                    currentChildScript.oneFramePlayback = false;

                if (animateBackground && backgroundObject)
                {
                    backgroundObject.GetComponent<swipeObjectAnimation>().animationSpeed = 1f * backgroundAnimationSpeed;
                    backgroundObject.GetComponent<swipeObjectAnimation>().oneFramePlayback = false;
                }
                }
                // ---------------
            }
            else if (currentChildScript.animationProgress > target && !fastSwipe)
            {
                // Inside the band and without a fast swipe, the item plays toward its stopPoint:
                // downward from above, otherwise upward.
                currentChildScript.animationSpeed = -1f * animationSpeed;
                currentChildScript.oneFramePlayback = false;

                if (animateBackground && backgroundObject)
                {
                    backgroundObject.GetComponent<swipeObjectAnimation>().animationSpeed = -1f * backgroundAnimationSpeed;
                    backgroundObject.GetComponent<swipeObjectAnimation>().oneFramePlayback = false;
                }
            }
            else if(! fastSwipe)
            {
                currentChildScript.animationSpeed = 1f * animationSpeed;
                currentChildScript.oneFramePlayback = false;

                if (animateBackground && backgroundObject)
                {
                    backgroundObject.GetComponent<swipeObjectAnimation>().animationSpeed = 1f * backgroundAnimationSpeed;
                    backgroundObject.GetComponent<swipeObjectAnimation>().oneFramePlayback = false;
                }
            }
        }

        if (viewAll)
        {
            if (delCounter < 2)
            {
                // After the switch, a frame position at or above the band's upper edge drops the
                // last item and restarts from index 0.
                if (normalizedFrameIndex >= target + centerMagZone)
                {
                    items.RemoveAt(items.Count - 1);
                    currentItemIndex = 0;
                }
            }
        }
    }

    void playAllClips() {
        for (int i = 0; i < linkedObjects.Count; i++) {
            for (int j = 0; j < linkedObjects[i].GetComponent<SwipeStackNewBehaviour>().items.Count; j++) {
                linkedObjects[i].GetComponent<SwipeStackNewBehaviour>().items[j].GetComponent<swipeObjectAnimation>().oneFramePlayback = false;
            }
        }
    }

    void OnMouseDrag()
    {
        mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10);
		// Rotation becomes an offset: 50 degrees at -0.4 gives -20.
		mouseOffset = mTotalRotation * mouseMultiplier;

        for (int i = 0; i < linkedObjects.Count; i++)
        {
            cos = linkedObjects[i].GetComponent<SwipeStack>();

            // The linked stacks flagged in reverseMove get the inverted offset, the others this
            // stack's offset.
            cos.mouseOffset = reverseMove[i] ? -mouseOffset : mouseOffset;

            // Frame index for the frame-based path: start 40 plus offset -20 at dragSpeed 1 gives
            // 20.
            cos.frameIndex = cos.startFrame + Mathf.RoundToInt(cos.mouseOffset * cos.dragSpeed);

            // Each stack scrubs from its own item's base. For example, base 0.5 plus an offset of
            // 40 at dragSpeed 1 over 160 gives 0.75.
            cos.currentChildScript.animOffset = roundFloat(cos.currentChildScript.mouseDownAnimProgress + cos.mouseOffset * cos.dragSpeed / oldMouseMultiplier, 4);

            // Applies animOffset, or switches item instead when the previous value left 0..1.
            cos.newSwipeObject();
        }

    }

    //----

    public void newSwipeObject()
    {
        if (animateBackground && backgroundObject)
        {
            // The background is scrubbed from its press-time base, scaled by
            // backgroundAnimationSpeed.
            backgroundObject.GetComponent<swipeObjectAnimation>().animationProgress = roundFloat(mouseDownBackAnimProgress + mouseOffset * dragSpeed * backgroundAnimationSpeed / oldMouseMultiplier, 4);
        }

        // The check reads the progress written on the previous drag frame, so the overshoot is
        // caught one frame later and that frame applies no new offset. For example, base 0.5 plus
        // 100/160 gives 1.125; the next frame clamps to 1 and moves to the previous item.
        if (currentChildScript.animationProgress > 1)
        {
            currentChildScript.animationProgress = 1;

            if (currentItemIndex == 0)
                currentItemIndex = items.Count - 1;
            else
                currentItemIndex--;

            currentItem = items[currentItemIndex];
            currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
            // ------------------
            currentChildScript.oneFramePlayback = true;
            // The new item scrubs up from 0. Resetting mTotalRotation and the background base
            // makes the offset count from the switch. stepsCounter records the crossing, which
            // blocks the band-based switch in finishSwipe.
            currentChildScript.mouseDownAnimProgress = 0;
            mouseDownBackAnimProgress = 0;
            mTotalRotation = 0f;
            stepsCounter++;
            // ------------------
            return;
        }
        if (currentChildScript.animationProgress < 0)
        {
            currentChildScript.animationProgress = 0;

            currentItemIndex = (currentItemIndex + 1) % items.Count;
            currentItem = items[currentItemIndex];
            currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
            // ------------------
            currentChildScript.oneFramePlayback = true;
            // Mirror case: the next item scrubs down from 1, and stepsCounter goes negative.
            currentChildScript.mouseDownAnimProgress = 1;
            mouseDownBackAnimProgress = 0;
            mTotalRotation = 0f;
            stepsCounter--;
            // ------------------
            return;
        }
        currentChildScript.animationProgress = currentChildScript.animOffset;
    }

    /// <summary>
    /// Frame-based counterpart of newSwipeObject: progress is frameIndex over amountOfFrames, so 60
    /// of 80 gives 0.75. Past either end it switches item and moves startFrame to the opposite end
    /// (0 after passing the top, amountOfFrames after going below zero), so the new item's frames
    /// count from that end.
    /// </summary>
    public void swipeObject()
    {
        normalizedFrameIndex = frameIndex / amountOfFrames;

        // Background progress is the frame ratio times backgroundAnimationSpeed, rounded to four
        // places.
        float backgroundProgress = roundFloat((frameIndex * backgroundAnimationSpeed) / amountOfFrames, 4);
        if (animateBackground && backgroundObject)
        {
            backgroundObject.GetComponent<swipeObjectAnimation>().animationProgress = backgroundProgress;
        }

        if (frameIndex > amountOfFrames)
        {
            startFrame = 0;
            mTotalRotation = 0f;
            currentChildScript.animationProgress = 1;

            if (currentItemIndex == 0)
                currentItemIndex = items.Count - 1;
            else
                currentItemIndex--;

            currentItem = items[currentItemIndex];
            currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
            currentChildScript.oneFramePlayback = true;
            stepsCounter++;

            return;
        }
        if (frameIndex < 0)
        {
            startFrame = amountOfFrames;
            mTotalRotation = 0f;
            currentChildScript.animationProgress = 0;

            currentItemIndex = (currentItemIndex + 1) % items.Count;
            currentItem = items[currentItemIndex];
            currentChildScript = currentItem.GetComponent<swipeObjectAnimation>();
            currentChildScript.oneFramePlayback = true;
            stepsCounter--;
            return;
        }

        currentChildScript.animationProgress = roundFloat(frameIndex / amountOfFrames, 4);
    }

    /// <summary>
    /// Rounds to digits decimal places: 0.123456 with 4 gives 1234.56, rounded to 1235, then
    /// 0.1235. Mathf.Round sends exact halves to the even neighbour.
    /// </summary>
    float roundFloat(float data, int digits = 0)
    {
        return Mathf.Round(data * Mathf.Pow(10, digits)) / Mathf.Pow(10, digits);
    }
}
