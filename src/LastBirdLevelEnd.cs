/*
 * Runs the final level's ending. After the level is completed, a tap either returns to the park
 * map or plays the closing sequence, which fades in the bird parts and text and can load the
 * titles scene. Start caches the menu, hidden-story, music and fade objects and moves the
 * hidden-story camera to position 1. Update latches completion, and handles Escape and the map
 * return through onEsc and loadMap, each of which waits for a fully opaque fade before loading a
 * scene. This class reads loadTitles, startBirdAnim, textPos, wordAlpha, bloomThreshold and
 * textProgress each frame but never sets them.
 */
using UnityEngine;

public class LastBirdLevelEnd : MonoBehaviour {

    public GameObject completeCircle;
    public GameObject gradient;
    public GameObject buttonFade;

    public Animator textAnimator;
    public TextAnimation textAnimScript;


    public bool animate;

    public GameObject wingPart;
    public Animator wingAnim;

    public GameObject tailPart;
    public Animator tailAnim;

    public GameObject[] bodyParts;
    public Animator bodyAnim;

    public GameObject headPart;
    public Animator headAnim;

    public GameObject textContainer;
    public float textPos;
    private Vector3 textOrigPos;

    public GameObject[] wordParts;
    public Animator finalAnimator;
    /// <summary>
    /// Spans 0 to 4. It sets the text animation's normalized time (textProgress / 4) and staggers
    /// the bird parts: the head fades in over 0 to 1, the body over 1 to 2, the tail over 2 to 3
    /// and the wing over 3 to 4.
    /// </summary>
    public float textProgress = 4f;
    [HideInInspector]
    public float textAnimationProgress = 1f;
    public float wordAlpha = 1f;
    public float bloomThreshold = 1f;
    private int bloomAnimCount = 4;

    private bool levelCompleted;

    private bool playBloom;

    public Animator birdAnim;
    public bool startBirdAnim;

    public bool loadTitles;
    private bool loadMap;
    public string titlesScaneName = "Titles";
    public string mapName = "ParkMap";
    public float UniversityMapStartPoint = 0f; // Якщо відкрито UMap за замовчуванням, то його Start 0.65f, якщо PM, то 0f.

    private HSCameraController _hsCameraController;
    private MusicBehaviour globalMusicScript;
    public MusicBehaviour localMusicScript;
    private MenuBehaviour menuBehaviour;
    private HiddenStoryBehaviour hiddenStoryBehaviour;

    public GameObject expertModeEndIcon;

    private levelComplitedIndication levelCompIndication;
    private Renderer fadeSquareRenderer;
    private bool onEsc;
    private string prevScene;

    // Use this for initialization
    void Start() {
        menuBehaviour = FindObjectOfType<MenuBehaviour>();
        hiddenStoryBehaviour = FindObjectOfType<HiddenStoryBehaviour>();

        GameObject musicController = GameObject.Find("MusicController"); //global music object
        if (musicController) {
            globalMusicScript = musicController.GetComponent<MusicBehaviour>();
        }
        textOrigPos = textContainer.transform.localPosition;
        Camera.main.GetComponent<levelComplitedIndication>().mapStartPoint = PlayerPrefs.GetString("currentMap") == "UniversityMap" ? UniversityMapStartPoint : 0; // Залишено для того, щоб "літачок" на кінцевій мапі рухався правильною траєкторією
        hiddenStoryBehaviour.hsCameraController.GetComponent<HSCameraController>().InstantMove(1);
        print("LB Start");
        levelCompIndication = Camera.main.GetComponent<levelComplitedIndication>();
        fadeSquareRenderer = Camera.main.GetComponent<levelFadeIn>().fadeSquare.GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update() {
        if (!levelCompleted) {
            // This latches once, so the circle and gradient are switched on only on the first
            // frame the level reports completion.
            if (levelCompIndication.levelCompleted) {
                levelCompleted = true;
                completeCircle.GetComponent<FadeAndColliderSwitch>().isActive = true;
                gradient.GetComponent<FadeAndColliderSwitch>().isActive = true;
            }

        }

        // Escape is ignored while the fade is fully opaque or the menu or hidden-story panel is
        // open. onEsc blocks repeats until the scene loads.
        if (Input.GetKeyDown(KeyCode.Escape) && !onEsc) {
            if (fadeSquareRenderer.material.color.a != 1 && !menuBehaviour.isOpen && !hiddenStoryBehaviour.isOpen) {
                if (!PlayerPrefs.HasKey("prevScene")) { // Залишено для того, щоб, при заході гри наприкінці та перехід на титри, при повторному використанні гри можна було не грати завдання
                    return;
                }
                loadMap = false;
                completeCircle.GetComponent<FadeAndColliderSwitch>().isActive = false;
                gradient.GetComponent<FadeAndColliderSwitch>().isActive = false;
                // From and to are both the saved map camera position, so the map opens where it
                // was left without moving.
                PlayerPrefs.SetFloat("moveMapFromPoint", PlayerPrefs.GetFloat("prevMapCamPos"));
                PlayerPrefs.SetFloat("moveMapToPoint", PlayerPrefs.GetFloat("prevMapCamPos"));
                PlayerPrefs.Save();
                Camera.main.GetComponent<levelFadeIn>().isActive = true; // Активація фейда, щоб вивести гравця з LBLE без тряски екрану
                prevScene = PlayerPrefs.GetString("prevScene");
                // Coming back from the end titles leads to the university map, and the
                // hidden-story camera is told that the map changed.
                if (prevScene == "EndTitles" || prevScene == "UniversityMap") {
                    prevScene = "UniversityMap";
                    hiddenStoryBehaviour.hsCameraController.mapChanged = true;
                }
                onEsc = true;
            }
        }

        if (onEsc) {
            if (fadeSquareRenderer.material.color.a == 1) { // Залишено для того, щоб, при заході гри наприкінці та перехід на титри, при повторному використанні гри можна було не грати завдання
                UnityEngine.SceneManagement.SceneManager.LoadScene(prevScene);
                onEsc = false;
            }
        }

        // The park map load also waits for the full fade, and it sets the map to slide from -5 to
        // 0 when it starts.
        if (loadMap) {
            if (fadeSquareRenderer.material.color.a == 1) {
                PlayerPrefs.SetString("currentMap", "ParkMap");
                PlayerPrefs.SetInt("moveMapOnStart", 1);
                PlayerPrefs.SetFloat("moveMapFromPoint", -5);
                PlayerPrefs.SetFloat("moveMapToPoint", 0);
                PlayerPrefs.Save();
                buttonFade.GetComponent<FadeAndColliderSwitch>().isActive = false;
                UnityEngine.SceneManagement.SceneManager.LoadScene("ParkMap");
                // This returns so nothing below runs on the frame the scene load is requested.
                return;
            }
        }

        // When the end was reached before and the current map is not the university map, or the
        // current map is the park map, the ending controls below are skipped. OnMouseDown uses the
        // same test to choose the map return.
        if (PlayerPrefs.GetInt("EndReached") == 1 && PlayerPrefs.GetString("currentMap") != "UniversityMap") {
            return;
        }

        if (PlayerPrefs.GetString("currentMap") == "ParkMap") {
            return;
        }


        // Once loadTitles is true, the titles scene is loaded with the button fade switched off;
        // this check repeats every frame until the load happens.
        if (loadTitles) {
            PlayerPrefs.Save();

            buttonFade.GetComponent<FadeAndColliderSwitch>().isActive = false;
            UnityEngine.SceneManagement.SceneManager.LoadScene(titlesScaneName);
        }

        birdAnim.enabled = startBirdAnim; //start birds animation

        foreach (GameObject part in wordParts) {
            part.GetComponent<AlphaControl>().relativeAlpha = wordAlpha;
        }

        // textPos offsets the text vertically from the position captured in Start.
        textContainer.transform.localPosition = new Vector3(textOrigPos.x, textOrigPos.y + textPos, textOrigPos.z);

        // While animating, the camera and part Animators are disabled every frame so the values
        // below control the scene, and the text Animator is scrubbed rather than played. Example:
        // textProgress 2.5 puts the text at 0.625, with head and body fully shown, tail at 0.5 and
        // wing at 0.
        if (animate) {
            Camera.main.GetComponent<Animator>().enabled = false;
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomAndFlares>().bloomThreshold = bloomThreshold;
            textAnimScript.enabled = false;

            finalAnimator.enabled = true;
            textAnimationProgress = textProgress / 4;
            textAnimator.Play(0, 0, textAnimationProgress);

            wingAnim.GetComponent<Animator>().enabled = false;
            wingPart.GetComponent<AlphaControl>().relativeAlpha = Mathf.Clamp01(textProgress - 3);

            tailAnim.GetComponent<Animator>().enabled = false;
            tailPart.GetComponent<AlphaControl>().relativeAlpha = Mathf.Clamp01(textProgress - 2);

            bodyAnim.GetComponent<Animator>().enabled = false;
            foreach (GameObject part in bodyParts) {
                part.GetComponent<AlphaControl>().relativeAlpha = Mathf.Clamp01(textProgress - 1);
            }

            headAnim.GetComponent<Animator>().enabled = false;
            headPart.GetComponent<AlphaControl>().relativeAlpha = Mathf.Clamp01(textProgress);
        }

    }

    void OnMouseDown() {
        // && binds tighter than ||, so this reads as (end reached and not on the university map)
        // or current map is the park map.
        if (PlayerPrefs.GetInt("EndReached") == 1 && PlayerPrefs.GetString("currentMap") != "UniversityMap" || PlayerPrefs.GetString("currentMap") == "ParkMap") {
            Camera.main.GetComponent<levelFadeIn>().isActive = true;
            loadMap = true;
        } else {
            if (menuBehaviour) {
                menuBehaviour.localizationAreaScript.gameObject.GetComponent<Collider2D>().enabled = false;
            }
            // Starts the camera's default state from the beginning, before animate takes over in
            // Update.
            Camera.main.GetComponent<Animator>().Play(0, 0);

            animate = true;

            completeCircle.GetComponent<FadeAndColliderSwitch>().isActive = false;
            expertModeEndIcon.GetComponent<FadeAndColliderSwitch>().isActive = false;
            buttonFade.GetComponent<FadeAndColliderSwitch>().isActive = true;

            // With sound enabled, the global music is muted and the level's own music starts;
            // either script may be absent.
            if (PlayerPrefs.GetInt("SoundEnabled") == 1) {

                if (globalMusicScript) {
                    globalMusicScript.Mute(true, 0.005f);
                }

                if (localMusicScript) {
                    localMusicScript.PlayMusic();
                }
            }

        }

    }
}
