/*
 * Runs the one-time hidden story tutorial overlay, which stays until PlayerPrefs
 * "HS_Tutorial_Shown" is 1. While it is shown and its fade switch is on, it turns off the map
 * camera controllers in the map scenes. Its animation and button animation start only once the
 * fade square is fully opaque. Tapping it marks the tutorial shown, opens the hidden story and
 * switches menu colliders. Once the fade square is fully transparent after that, the overlay moves
 * to innactivePos and deactivates.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HSTutorialPart : MonoBehaviour {
    public GameObject fadeSquare;
    public Vector2 innactivePos = new Vector2(-50f, 0f);
    public bool active;
    Animator animator;
    public Animator buttonAnimator;
    FadeAndColliderSwitch thisFACS;
    SpriteRenderer fadeSquareSR;
    public MenuBehaviour menuController;
    HiddenStoryBehaviour hiddenStoryBehaviour;
    public GameObject hiddenStory;
    public Collider2D colliderMask;
    public bool cameraMoveIsOff;

    void Start() {
        thisFACS = GetComponent<FadeAndColliderSwitch>();
        fadeSquareSR = fadeSquare.GetComponent<SpriteRenderer>();
        menuController = FindObjectOfType<MenuBehaviour>();
        hiddenStoryBehaviour = FindObjectOfType<HiddenStoryBehaviour>();
        animator = GetComponent<Animator>();
        // Shown unless the key holds 1.
        active = PlayerPrefs.HasKey("HS_Tutorial_Shown") && PlayerPrefs.GetInt("HS_Tutorial_Shown") == 1 ? false : true;
        if (active) {
            gameObject.SetActive(true);
            animator.enabled = true;
            // Enabled at speed 0, so the animation holds its first frame until the fade square is
            // opaque.
            animator.speed = 0f;
            transform.localPosition = new Vector3(0f, transform.localPosition.y, transform.localPosition.z);
        } else {
            gameObject.SetActive(false);
            transform.localPosition = new Vector3(innactivePos.x, innactivePos.y, transform.localPosition.z);
        }
    }

    void Update() {
        if (active) {
            if (thisFACS.isActive) {
                // The flag makes the camera search run once; it is reset whenever the fade square
                // is not fully opaque.
                if (!cameraMoveIsOff) {
                    if (SceneManager.GetActiveScene().name == "ParkMap" ||
                        SceneManager.GetActiveScene().name == "GateMap" ||
                        SceneManager.GetActiveScene().name == "CityMap" ||
                        SceneManager.GetActiveScene().name == "StairsMap" ||
                        SceneManager.GetActiveScene().name == "TrainMap" ||
                        SceneManager.GetActiveScene().name == "LocationMap" ||
                        SceneManager.GetActiveScene().name == "BrainMap" ||
                        SceneManager.GetActiveScene().name == "UniversityMap") {
                        // Every camera is searched, and each MapCameraController found is
                        // disabled.
                        Camera[] cams = FindObjectsOfType<Camera>();
                        foreach (Camera cam in cams) {
                            if (cam.GetComponent<MapCameraController>()) {
                                cam.GetComponent<MapCameraController>().enabled = false;
                            }
                        }
                        print("turnOff Camera!");
                    }
                    cameraMoveIsOff = true;
                }
            }
        }
        // Exact alpha comparisons, so these states switch only at fully opaque and fully
        // transparent.
        if (active && fadeSquareSR.material.color.a == 1f) {
            animator.enabled = true;
            animator.speed = 1f;
            buttonAnimator.enabled = true;
        } else {
            buttonAnimator.enabled = false;
            cameraMoveIsOff = false;
        }
        if (PlayerPrefs.GetInt("HS_Tutorial_Shown") == 1) {
            if (fadeSquareSR.material.color.a == 0f) {
                // Checking for x = 0 lets the move and deactivation happen only once.
                if (transform.localPosition == new Vector3(0f, transform.localPosition.y, transform.localPosition.z)) {
                    transform.localPosition = new Vector3(innactivePos.x, innactivePos.y, transform.localPosition.z);
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void OnMouseDown() {
        // Setting the key first is what lets the hide step in Update run after the fade-out.
        PlayerPrefs.SetInt("HS_Tutorial_Shown", 1);
        GetComponent<FadeAndColliderSwitch>().isActive = false;
        hiddenStoryBehaviour.ShowStory();
        hiddenStoryBehaviour.hsPortalParts.hsBonusPageButton.moveIcons(false);
        // The completeness check is flagged before the unread counter is refreshed and saved.
        hiddenStoryBehaviour.hiddenStoryCloseButton.GetComponent<HiddenStoryBackButton>().checkPagesСompleteness = true;
        hiddenStoryBehaviour.hiddenStoryCloseButton.GetComponent<HiddenStoryBackButton>().RefreshUnreadCounterAndSave();
        menuController.openButton.GetComponent<FadeAndColliderSwitch>().isActive = false;
        menuController.closeMenuBeforeHiddenStory();
        // All menu colliders go off and the collider mask goes on.
        menuController.SwitchAllColliders(false);
        menuController.SwitchCollidersMask(true);
    }
}
