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
            // Each object holds a swipeObjectAnimation or a CircularAnimation; goals at rest give 0
            // or 1, so the sum lands on whole numbers.
            foreach (GameObject item in progressObjects)
            {
                swipeObjectAnimation swipeAnimation = item.GetComponent<swipeObjectAnimation>();
                progress += swipeAnimation ? swipeAnimation.localLevelProgress : item.GetComponent<CircularAnimation>().localLevelProgress;
            }
            return progress;
        }
    }
}
