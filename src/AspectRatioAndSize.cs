/*
 * Adapts the scene to the screen once, in Awake. It compares the screen aspect with the target
 * ratio. When autoCameraSize is on, it sets the orthographic size from a reference width. That
 * size then sorts the screen into bands: at or below 10.24, above 10.24, and above 16.6. Each band
 * adjusts text scale, UI margins and the portal lines. The menu button, hidden story button and
 * hidden story UI groups are then pinned a margin below the top of the view. When addSides is on,
 * the camera viewport is then letterboxed or pillarboxed to keep the target ratio.
 */
using UnityEngine;

public class AspectRatioAndSize : MonoBehaviour {
	public float referenceWidth = 1536;
    public float ratioWidth = 9;
    public float ratioHight = 16;

	public bool tablet = false;

    public float non_4_3_MerginAdd = 1f;
    public float expertMode_4_3_offset = 1f;
    public float expertMode_9_16_offset = 1f;

    public float iphoneX_MerginAdd = 1f;

    float ratioK;

	public float targetAspect;
	public float windowAspect;
	public float scaleHeight;

	public bool addSides = false;

    public bool autoCameraSize;

    public GameObject menuButton;
    public Vector2 menuButton34Position = new Vector2(0, 0);
    public Vector2 menuButton916Position = new Vector2(0, 0);
    public float menuButtonVertMergin;

    public GameObject hiddenStoryButton;
    public Vector2 hiddenStoryButton34Position = new Vector2(0, 0);
    public Vector2 hiddenStoryButton916Position = new Vector2(0, 0);
    public float hiddenStoryVertMergin;

    public GameObject[] hiddenStoryUI;
    public GameObject hsPortalLines;
    public Vector2 hiddenStoryUI34Position = new Vector2(0, 0);
    public Vector2 hiddenStoryUI916Position = new Vector2(0, 0);
    public float hiddenStoryUIVertMergin;

    Vector3 camPrevPos;

    public float cameraOrthographicSize;

    public float hsTextScale_iPad = 0.8f;
    public float levelTextScale = 1.0f;
    public float levelTextScale_iPad = 0.85f;
    public HSCameraController hsCameraController;

    void Awake () 
    {
        // Example: a 9:16 target is 0.5625, and a 1080x2340 window is 0.4615, so scaleHeight is
        // about 0.82.
        targetAspect = ratioWidth / ratioHight;
        windowAspect = (float)Screen.width / (float)Screen.height;
		scaleHeight = windowAspect / targetAspect;
		
		Camera camera = Camera.main;

        if ( autoCameraSize ) {
            // Orthographic size is half the view height in world units. Examples with a reference
            // width of 1536: a 1536x2048 screen gives 10.24, a 1080x1920 screen gives about 13.65,
            // and a 1125x2436 screen gives about 16.63.
            cameraOrthographicSize = referenceWidth * ( (float)Screen.height / (float)Screen.width ) * 0.005f;
            Camera.main.orthographicSize = cameraOrthographicSize;
            
            if ( Camera.main.orthographicSize <= 10.24f ) { // 4:3
                tablet = true;
                levelTextScale = levelTextScale_iPad;
                // Starts at index 1, so the first page container keeps its own scale.
                for ( int i = 1; i < hsCameraController.pageContainers.Length; i++ )
                {
                    hsCameraController.pageContainers[i].transform.localScale = new Vector3(hsTextScale_iPad, hsTextScale_iPad, hsTextScale_iPad);
                }
                hsPortalLines.transform.localPosition = new Vector3(hsPortalLines.transform.localPosition.x, hsPortalLines.transform.localPosition.y - 1.4f, hsPortalLines.transform.localPosition.z);
                hsPortalLines.transform.localScale = new Vector3(hsPortalLines.transform.localScale.x, 0.82f, hsPortalLines.transform.localScale.z);
            }
            
            // The bands add up. A size above 16.6 also passes this test, so it gets both margin
            // additions, and the next block then overwrites the lines scale with 1.5.
            if ( Camera.main.orthographicSize > 10.24f ) { // 3:4
                menuButtonVertMergin += non_4_3_MerginAdd;
                hiddenStoryVertMergin += non_4_3_MerginAdd;
                hiddenStoryUIVertMergin += non_4_3_MerginAdd;
                hsPortalLines.transform.localScale = new Vector3(1, 1.25f, 1);
            }
            if ( Camera.main.orthographicSize > 16.6f ) { // 9:19.5 || 9:19
                menuButtonVertMergin += iphoneX_MerginAdd;
                hiddenStoryVertMergin += iphoneX_MerginAdd;
                hiddenStoryUIVertMergin += iphoneX_MerginAdd;

                hsPortalLines.transform.localPosition = new Vector3(hsPortalLines.transform.localPosition.x, hsPortalLines.transform.localPosition.y + 0.7f, hsPortalLines.transform.localPosition.z);
                hsPortalLines.transform.localScale = new Vector3(1, 1.5f, 1);
            }

            // y sits at the top of the view minus the margin. The button's x is added to the
            // camera's x, so the button's original x acts as an offset.
            menuButton.transform.position = new Vector3(Camera.main.transform.position.x + menuButton.transform.position.x, Camera.main.transform.position.y + (cameraOrthographicSize - menuButtonVertMergin), menuButton.transform.position.z);

            hiddenStoryButton.transform.position = new Vector3(Camera.main.transform.position.x + hiddenStoryButton.transform.position.x, Camera.main.transform.position.y + (cameraOrthographicSize - hiddenStoryVertMergin), hiddenStoryButton.transform.position.z);

            foreach (GameObject hiddenStoryUIGroup in hiddenStoryUI)
            {
                hiddenStoryUIGroup.transform.position = new Vector3(Camera.main.transform.position.x + hiddenStoryUIGroup.transform.position.x, Camera.main.transform.position.y + (cameraOrthographicSize - hiddenStoryUIVertMergin), hiddenStoryUIGroup.transform.position.z);
            }
        }

        // Both branches center the viewport inside the screen.
        if (addSides)
        {
            // A value below 1 means the window is narrower than the target, so bars go above and
            // below. Example: a scaleHeight of 0.82 gives a height of 0.82 and a y offset of 0.09.
            if (scaleHeight < 1.0f)
            {
                Rect rect = camera.rect;

                rect.width = 1.0f;
                rect.height = scaleHeight;
                rect.x = 0;
                rect.y = (1.0f - scaleHeight) / 2.0f;

                camera.rect = rect;
            }
            else
            {
                // Here the window is wider than the target, so bars go at the sides. Example: a
                // 3:4 window has aspect 0.75, so against 0.5625 the scaleHeight is 1.333, the
                // width is 0.75 and x is 0.125.
                float scalewidth = 1.0f / scaleHeight;

                Rect rect = camera.rect;

                rect.width = scalewidth;
                rect.height = 1.0f;
                rect.x = (1.0f - scalewidth) / 2.0f;
                rect.y = 0;

                camera.rect = rect;
            }
        }
	}
}
