/*
 * Each frame, sums localLevelProgress over progressItems and switches the CircularAnimation clip
 * to "YellowFinal" when the sum equals the item count, for example three items each at 1.
 * Otherwise it uses "Yellow". With an empty array, both values are 0, so "YellowFinal" is chosen.
 */
using UnityEngine;

public class clockYellow : MonoBehaviour {

    public swipeObjectAnimation[] progressItems;

    public float progressSum;
    
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        progressSum = 0;
        foreach (swipeObjectAnimation soAnim in progressItems) {
            progressSum += soAnim.localLevelProgress;
        }
        if (progressSum == progressItems.Length) {
            GetComponent<CircularAnimation>().clipName = "YellowFinal";
        } else {
            GetComponent<CircularAnimation>().clipName = "Yellow";
        }
    }
}
