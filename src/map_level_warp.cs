using UnityEngine;

public class map_level_warp : MonoBehaviour
{

    public GameObject startState;
    public GameObject endState;
    public bool levelCompleted;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Shows exactly one of the two marker states every frame.
        endState.SetActive(levelCompleted);
        startState.SetActive(!levelCompleted);
    }
}
