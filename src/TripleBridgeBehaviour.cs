/*
 * Drives three swipe stacks from a circular drag, where the CircularAnimation's progress, split by
 * its anchors, chooses which neighbouring pair of stacks plays a change clip and how far. Update
 * takes the drag direction from the controller's total rotation and turns the position between the
 * current and next anchor into a 0 to 1 progress. When an anchor is crossed, swapItemsInStack
 * exchanges the current items of the centre stack and one side stack. At exactly 0 or 1,
 * setDefaultClip returns items to their resting clips, and OnMouseDown resets the anchor index and
 * rotation baseline when a drag begins.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * animate a scene like machine
 * behiavour like you are pressing keyboard letters/numbers 
 */
public class TripleBridgeBehaviour : MonoBehaviour
{
    public GameObject leftStack;
    public GameObject centerStack;
    public GameObject rightStack;
    
    //"abstract" controls order
    public string leftSwipeName;
    public string centerSwipeName;
    public string rightSwipeName;
    
    public string leftChangeName;
    public string centerLeftChangeName;
    public string centerRightChangeName;
    public string rightChangeName;

    //for controlout all active changing stacks
    public GameObject leftCurrentObj;
    public GameObject centerCurrentObj;
    public GameObject rightCurrentObj;

    /// <summary>
    /// Fractional part of the circular progress, so 1.3 gives 0.3; C# % keeps the sign, so a
    /// negative progress stays negative.
    /// </summary>
    public float parentAnimProgress;
    
    public float animationProgress;

    //we store anchors provided by the bridge-behaviour
    public List<float> anchors;

    /// <summary>
    /// Sign of the rotation since the last anchor; Mathf.Sign returns 1 for zero, so no movement
    /// counts as forward.
    /// </summary>
    public float direction;

    public int startIndex;
    public int nextIndex;

    public CircularAnimation animScript;

    /// <summary>
    /// Total rotation at the last anchor crossing (0 after a press), the baseline that direction is
    /// measured from.
    /// </summary>
    public float prevPointRotation;

    /// <summary>
    /// Nearest anchor at the last swap, with the last anchor folded to 0; no swap happens while
    /// this still matches.
    /// </summary>
    public int prevSwapPoint;

    public GameObject[] activeStacks;

    private void Start()
    {
        anchors = GetComponent<CircularAnimation>().anchors;
        
        animScript = GetComponent<CircularAnimation>();
        
        prevSwapPoint = animScript.startAnchor;

        // Every item starts on its own stack's resting clip: its name plus that stack's swipe
        // suffix.
        foreach (GameObject item in leftStack.GetComponent<SwipeStackNewBehaviour>().items)
        {
            item.GetComponent<swipeObjectAnimation>().clipName = item.name + leftSwipeName;
        }
        foreach (GameObject item in centerStack.GetComponent<SwipeStackNewBehaviour>().items)
        {
            item.GetComponent<swipeObjectAnimation>().clipName = item.name + centerSwipeName;
        }
        foreach (GameObject item in rightStack.GetComponent<SwipeStackNewBehaviour>().items)
        {
            item.GetComponent<swipeObjectAnimation>().clipName = item.name + rightSwipeName;
        }
    }

    private void Update()
    {
        parentAnimProgress = GetComponent<CircularAnimation>().animationProgress % 1f;

        direction = Mathf.Sign(GetComponent<CircularObjectController>().mTotalRotation - prevPointRotation);

        nextIndex = startIndex + (direction > 0 ? 1 : -1);

        // Wraps at the ends: going backwards from anchor 0 restarts at the last anchor with
        // progress 1, and going forwards from the last anchor restarts at 0 with progress 0.
        if (direction < 0f && startIndex == 0)
        {
            startIndex = animScript.anchors.Count - 1;
            nextIndex = startIndex - 1;
            parentAnimProgress = 1;
        }
        else if (direction > 0f && startIndex == animScript.anchors.Count - 1)
        {
            startIndex = 0;
            nextIndex = startIndex + 1;
            parentAnimProgress = 0;
        }

        
        // Clamped position between the two anchors, valid in both directions. Anchors 0.5 and 0.25
        // with progress 0.4 give 0.4; anchors 0.25 and 0.5 with progress 0.3 give 0.2.
        animationProgress = Mathf.InverseLerp(animScript.anchors[startIndex], animScript.anchors[nextIndex], parentAnimProgress);
        
        if (direction > 0f)
        {
            // Heading forward to the last anchor while progress is already back between the first
            // two anchors means the loop wrapped, so the segment restarts from 0.
            if (nextIndex == animScript.anchors.Count - 1 
                && parentAnimProgress >= animScript.anchors[0]
                && parentAnimProgress <= animScript.anchors[1]
                )
            {
                startIndex = 0;
                animationProgress = 0f;
                swapItemsInStack();
                prevPointRotation = GetComponent<CircularObjectController>().mTotalRotation;
            }
            else if (parentAnimProgress >= animScript.anchors[nextIndex])
            {
                // On crossing the next anchor it becomes the start, progress resets, items swap,
                // and the rotation baseline moves here so direction is measured from this anchor.
                startIndex = nextIndex;
                animationProgress = 0f;
                swapItemsInStack();
                prevPointRotation = GetComponent<CircularObjectController>().mTotalRotation;
            }
        }
        else if (nextIndex == 0 
                 && parentAnimProgress <= animScript.anchors[animScript.anchors.Count - 1]
                 && parentAnimProgress >= animScript.anchors[animScript.anchors.Count - 2]
                )
        {
            // Backward mirror of the wrap check: heading to 0 while progress lies between the last
            // two anchors.
            startIndex = animScript.anchors.Count - 1;
            animationProgress = 0f;
            swapItemsInStack();
            prevPointRotation = GetComponent<CircularObjectController>().mTotalRotation;
        }
        else if (parentAnimProgress <= animScript.anchors[nextIndex])
        {
            startIndex--;
            animationProgress = 0f;
            swapItemsInStack();
            prevPointRotation = GetComponent<CircularObjectController>().mTotalRotation;
        }

        // At either end of a segment no change clip plays, and every item returns to its resting
        // clip.
        if (animationProgress == 0f || animationProgress == 1f)
        {
            setDefaultClip();
            return;
        }
        
        if (direction > 0f)
        {
            leftCurrentObj = leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem;
            centerCurrentObj = centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem;
            rightCurrentObj = rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem;

            // The quarters (0, 0.25) and (0.5, 0.75) animate the left and centre items; everything
            // else, including exactly 0, 0.25, 0.5 and 0.75, animates centre and right. For
            // example, 0.6 picks left and centre, and 0.3 picks centre and right.
            if (parentAnimProgress > 0f && parentAnimProgress < 0.25f || parentAnimProgress > 0.5f && parentAnimProgress < 0.75f)
            {
                leftCurrentObj.GetComponent<swipeObjectAnimation>().clipName = leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + leftChangeName;
                centerCurrentObj.GetComponent<swipeObjectAnimation>().clipName = centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + centerLeftChangeName;
                leftCurrentObj.GetComponent<swipeObjectAnimation>().animationProgress = animationProgress;
            }
            else
            {
                centerCurrentObj.GetComponent<swipeObjectAnimation>().clipName = centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + centerRightChangeName;
                rightCurrentObj.GetComponent<swipeObjectAnimation>().clipName = rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + rightChangeName;
                rightCurrentObj.GetComponent<swipeObjectAnimation>().animationProgress = animationProgress;
            }

            centerCurrentObj.GetComponent<swipeObjectAnimation>().animationProgress = animationProgress;
        }
        else
        {
            leftCurrentObj = leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem;
            centerCurrentObj = centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem;
            rightCurrentObj = rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem;

            if (parentAnimProgress > 0f && parentAnimProgress < 0.25f || parentAnimProgress > 0.5f && parentAnimProgress < 0.75f)
            {
                // Going backwards, the left and centre clip names trade places and progress runs
                // as 1 minus the value, so the forward change plays in reverse.
                leftCurrentObj.GetComponent<swipeObjectAnimation>().clipName = leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + centerLeftChangeName;
                centerCurrentObj.GetComponent<swipeObjectAnimation>().clipName = centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + leftChangeName;
                leftCurrentObj.GetComponent<swipeObjectAnimation>().animationProgress = 1 - animationProgress;
            }
            else
            {
                centerCurrentObj.GetComponent<swipeObjectAnimation>().clipName = centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + rightChangeName;
                rightCurrentObj.GetComponent<swipeObjectAnimation>().clipName = rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + centerRightChangeName;
                rightCurrentObj.GetComponent<swipeObjectAnimation>().animationProgress = 1 - animationProgress;
            }

            centerCurrentObj.GetComponent<swipeObjectAnimation>().animationProgress = 1 - animationProgress;
        }
    }
    
    void OnMouseDown()
    {
        // The last anchor is treated as 0. A rotation baseline of 0 makes direction the sign of
        // the total rotation until the first crossing.
        startIndex = animScript.nearestIndex == animScript.anchors.Count - 1 ? 0 : animScript.nearestIndex;
        prevSwapPoint = startIndex;
        prevPointRotation = 0f;
    }

    /// <summary>
    /// Exchanges the centre stack's current item with the left or right stack's, at most once per
    /// anchor, since a call at the same nearest anchor returns at once.
    /// </summary>
    void swapItemsInStack()
    {
        var currNearestIndex = animScript.nearestIndex == animScript.anchors.Count - 1 ? 0 : animScript.nearestIndex;

        if (prevSwapPoint == currNearestIndex)
            return;

        prevSwapPoint = currNearestIndex;

        leftCurrentObj = leftStack.GetComponent<SwipeStackNewBehaviour>().items[leftStack.GetComponent<SwipeStackNewBehaviour>().currentItemIndex];
        centerCurrentObj = centerStack.GetComponent<SwipeStackNewBehaviour>().items[centerStack.GetComponent<SwipeStackNewBehaviour>().currentItemIndex];
        rightCurrentObj = rightStack.GetComponent<SwipeStackNewBehaviour>().items[rightStack.GetComponent<SwipeStackNewBehaviour>().currentItemIndex];

        // startIndex has already moved to the new anchor. Backwards onto 0, 2 or 4, or forwards
        // onto 1 or 3, swaps left and centre; any other case, such as forwards onto 2, swaps right
        // and centre.
        if ((direction < 0f && (startIndex == 0 || startIndex == 2 || startIndex == 4)) ||
            (direction > 0f && (startIndex == 1 || startIndex == 3)))
        {
            // Each stack gets the other's object in its items slot, currentItem and cached
            // animation script, keeping the three in step.
            leftStack.GetComponent<SwipeStackNewBehaviour>().items[leftStack.GetComponent<SwipeStackNewBehaviour>().currentItemIndex] = centerCurrentObj;
            leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem = centerCurrentObj;
            leftStack.GetComponent<SwipeStackNewBehaviour>().currentChildScript = leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>();
            centerStack.GetComponent<SwipeStackNewBehaviour>().items[centerStack.GetComponent<SwipeStackNewBehaviour>().currentItemIndex] = leftCurrentObj;
            centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem = leftCurrentObj;
            centerStack.GetComponent<SwipeStackNewBehaviour>().currentChildScript = centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>();
        }
        else
        {
            rightStack.GetComponent<SwipeStackNewBehaviour>().items[rightStack.GetComponent<SwipeStackNewBehaviour>().currentItemIndex] = centerCurrentObj;
            rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem = centerCurrentObj;
            rightStack.GetComponent<SwipeStackNewBehaviour>().currentChildScript =
                rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>();
            centerStack.GetComponent<SwipeStackNewBehaviour>().items[centerStack.GetComponent<SwipeStackNewBehaviour>().currentItemIndex] = rightCurrentObj;
            centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem = rightCurrentObj;
            centerStack.GetComponent<SwipeStackNewBehaviour>().currentChildScript =
                centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>();
        }
        
    }

    /// <summary>
    /// Puts all three current items on their resting clips at progress 0.5. It returns early when
    /// the pair for the current quarter already has resting clips, so the reset does not repeat
    /// every frame.
    /// </summary>
    void setDefaultClip()
    {
        bool setValueToCenterOnly = true;
        leftCurrentObj = leftStack.GetComponent<SwipeStackNewBehaviour>().items[leftStack.GetComponent<SwipeStackNewBehaviour>().currentItemIndex];
        centerCurrentObj = centerStack.GetComponent<SwipeStackNewBehaviour>().items[centerStack.GetComponent<SwipeStackNewBehaviour>().currentItemIndex];
        rightCurrentObj = rightStack.GetComponent<SwipeStackNewBehaviour>().items[rightStack.GetComponent<SwipeStackNewBehaviour>().currentItemIndex];
     
        if (parentAnimProgress > 0f && parentAnimProgress < 0.25f || parentAnimProgress > 0.5f && parentAnimProgress < 0.75f)
        {
            if (leftCurrentObj.GetComponent<swipeObjectAnimation>().clipName == leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + leftSwipeName
                && centerCurrentObj.GetComponent<swipeObjectAnimation>().clipName == centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + centerSwipeName)
            {
                return;
            }
        } else if (centerCurrentObj.GetComponent<swipeObjectAnimation>().clipName == centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + centerSwipeName
                   && rightCurrentObj.GetComponent<swipeObjectAnimation>().clipName == rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + rightSwipeName)
        {
            return;
        }

        leftCurrentObj.GetComponent<swipeObjectAnimation>().clipName = leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + leftSwipeName;
        centerCurrentObj.GetComponent<swipeObjectAnimation>().clipName = centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + centerSwipeName;
        rightCurrentObj.GetComponent<swipeObjectAnimation>().clipName = rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + rightSwipeName;

        if (setValueToCenterOnly)
        {
            leftCurrentObj.GetComponent<swipeObjectAnimation>().animationProgress = 0.5f;
            centerCurrentObj.GetComponent<swipeObjectAnimation>().animationProgress = 0.5f;
            rightCurrentObj.GetComponent<swipeObjectAnimation>().animationProgress = 0.5f;
        }
    }
}
