/*
 * Keeps a hidden-story panel centred on the main camera every frame, offset vertically by yShift,
 * and restores the completed-page and unread-word counts from PlayerPrefs at start. The panel
 * begins parked 50 units below the camera until moveOut(false) brings it back level. ShowStory
 * activates every page container, turns on each fader in faders and the back-circle animator, and
 * hides the opening button. A separate controller keeps the first instance of itself across scene
 * loads and destroys the GameObject of any later duplicate.
 */
using UnityEngine;

public class HiddenStoryBehaviour : MonoBehaviour {
  public GameObject fadeSquare;
  public HSCameraController hsCameraController;
  public bool includeAllFaders = false;
  public FadeAndColliderSwitch[] faders;
  public GameObject hiddenStoryButton;
  public GameObject hiddenStoryCloseButton;
  public GameObject backCircle;

  public int unreadCounter = 0;
  public int pagesCompleted = 0;

  public bool isOpen = false;

  public GameObject hsWordPartsContainer;
  public GameObject visibilityRefIndicator;
  public GameObject tutorialPart;
  public HSPortalParts hsPortalParts;

  public bool idle = false;
  public float yShift;
  

  // Start is called before the first frame update
  void Start () {
    pagesCompleted = (PlayerPrefs.HasKey ("HSPagesCompleted")) ? PlayerPrefs.GetInt ("HSPagesCompleted") : 0;

    // A stored count of zero or below, or no key at all, gives an unread count of 0.
    unreadCounter = (PlayerPrefs.HasKey ("unreadHSWordsCount") && PlayerPrefs.GetInt ("unreadHSWordsCount") > 0) ? PlayerPrefs.GetInt ("unreadHSWordsCount") : 0;

    fadeSquare.SetActive (true);

    if (includeAllFaders) {
      // Replaces the inspector list with every FadeAndColliderSwitch on this object.
      faders = GetComponents<FadeAndColliderSwitch> ();
    }

    moveOut (true);
  }

  void LateUpdate () {
    transform.position = new Vector3 (Camera.main.transform.position.x, 
                                           Camera.main.transform.position.y + yShift, 
                                           0);
  }

  public void showBackButton (bool show = false) {
    backCircle.GetComponent<Animator> ().enabled = true;
    // Only the first FadeAndColliderSwitch on this object is toggled, so at least one must be
    // attached.
    GetComponents<FadeAndColliderSwitch> ()[0].isActive = show;
  }

  public void ShowStory () {
    foreach (GameObject item in hsCameraController.pageContainers) {
      item.SetActive (true);
    }

    idle = false;

    backCircle.GetComponent<Animator> ().enabled = true;
    foreach (FadeAndColliderSwitch fader in faders) {
      fader.isActive = true;
    }

    isOpen = true;
    hiddenStoryButton.GetComponent<FadeAndColliderSwitch> ().isActive = false;
  }

  public void moveOut (bool move) {
    // With move true, LateUpdate places the panel at camera y minus 50; false puts it at camera y.
    yShift = move ? -50 : 0;
  }
}

public class HiddenStoryController : MonoBehaviour {
  public static HiddenStoryController Instance;

  void Awake () {
    InstantiateController ();
  }

  void InstantiateController () {
    if (Instance == null) {
      Instance = this;
      DontDestroyOnLoad (this);
    } else if (this != Instance) {
      Destroy (this.gameObject);
    }
  }
}
