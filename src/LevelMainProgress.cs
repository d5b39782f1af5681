using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On Camera.main in levels. levelProgress is progressOffset plus the local progress of every
/// progress object, recomputed each frame, so objects may join or leave the list at any time.
/// moves is the move counter that the swipe and wheel controllers raise.
/// </summary>
public class LevelMainProgress : MonoBehaviour
{
    public List<GameObject> progressObjects = new List<GameObject>();
    public float progressOffset;
    public float levelProgress;
    public int moves;

    void Update()
    {
        levelProgress = progressOffset;
        // Each object holds a swipeObjectAnimation or a CircularAnimation; goals at rest give 0 or 1,
        // so the sum lands on whole numbers.
        foreach (GameObject item in progressObjects)
        {
            swipeObjectAnimation swipeAnimation = item.GetComponent<swipeObjectAnimation>();
            levelProgress += swipeAnimation ? swipeAnimation.localLevelProgress : item.GetComponent<CircularAnimation>().localLevelProgress;
        }
    }
}
