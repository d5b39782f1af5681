using UnityEngine;

public class StartLanguageMain : MonoBehaviour
{
    public float referenceWidth = 1536;

    public float cameraOrthographicSize;
    
    void Awake() {

        // Single touch only, so one tap cannot register as several.
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 30; 

    }

    void Start()
    {
        // Size is half the visible height, so width stays fixed near referenceWidth * 0.01 units;
        // e.g. 1536 on 1080x1920 gives 1536 * 1.778 * 0.005 ≈ 13.65.
        cameraOrthographicSize = referenceWidth *((float)Screen.height/(float)Screen.width) * 0.005f;//a number scale how much the camera will display. 
        //if the width and height ratio is higher, it means the width is relatively smaller. thus, the orthographic size is bigger.

        
        Camera.main.orthographicSize = cameraOrthographicSize;

    }

    // Update is called once per frame
    void Update()
    {

    }
}
