/*
 * While LevelMainProgress holds exactly three progress objects, the yellow figure is added once
 * its CircularAnimation is within 0.25..0.75, and hiddenFigures fade inversely to yellow's
 * localLevelProgress. Adding yellow raises the count to four, so the block stops running and the
 * hidden figures keep their last alpha.
 */
using UnityEngine;

public class ClockLevel : MonoBehaviour {

    public GameObject yellow;
    public GameObject [] hiddenFigures;
    public GameObject yellowCenterFigure;

    float centerScale; 

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        if (GetComponent<LevelMainProgress>().progressObjects.Count == 3) {
            if (yellow.GetComponent<CircularAnimation>().animationProgress >= 0.25f &&
                yellow.GetComponent<CircularAnimation>().animationProgress <= 0.75f) {
                GetComponent<LevelMainProgress>().progressObjects.Add(yellow);
            }
            foreach (GameObject item in hiddenFigures) {
                item.GetComponent<AlphaControl>().relativeAlpha = 1.0f - yellow.GetComponent<CircularAnimation>().localLevelProgress;
            }
        }

    }
}
