using UnityEngine;

public class LastBirdButtonOnMap : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnMouseUp() {
        // Jumps the hidden story camera to position 0 on release of the click.
        GameObject.Find("HiddenStory").GetComponent<HiddenStoryBehaviour>().hsCameraController.GetComponent<HSCameraController>().InstantMove(0);
    }

}
