using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On Camera.main in levels. levelProgress is progressOffset plus the local progress of every
/// progress object, computed whenever it is read, so objects may join or leave the list at any time
/// and no reader depends on the order in which scripts update.
/// moves is the move counter that the swipe and wheel controllers raise.
/// </summary>
public class LevelMainProgress : MonoBehaviour
{
    public List<GameObject> progressObjects = new List<GameObject>();
    public float progressOffset;
    public int moves;

    public float levelProgress
    {
        get
        {
            float progress = progressOffset;
            // Each object holds a swipeObjectAnimation, a swipeProgressLine (its progress, 0 to
            // maxProgress) or a CircularAnimation; goals at rest give whole numbers, so the sum does too.
            foreach (GameObject item in progressObjects)
            {
                swipeObjectAnimation swipeAnimation = item.GetComponent<swipeObjectAnimation>();
                swipeProgressLine line = item.GetComponent<swipeProgressLine>();
                progress += swipeAnimation ? swipeAnimation.localLevelProgress : line ? line.progress : item.GetComponent<CircularAnimation>().localLevelProgress;
            }
            return progress;
        }
    }
}
