using UnityEngine;

public class CityMapGlobal : MonoBehaviour {

    public GameObject[] levelsStates;
    public GameObject umbrellaWrap;
    public GameObject eyesWrap;
    public GameObject briefcaseWrap;
    public GameObject trafficlightWrap;
    public GameObject stairsWrap;
    public GameObject umbrellaPath;
    public GameObject currentPath;

    // Use this for initialization
    void Start () {
        // Creates an empty object in the scene at start.
        currentPath = new GameObject();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
