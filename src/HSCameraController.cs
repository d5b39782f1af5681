/*
 * Drives a horizontally scrolling strip of pages. containerPos is the negation of the container's
 * local position, so containerPos.x grows as the strip moves left. Each frame Update can run up to
 * three flag-driven steps: a one-time unread count, a rebuild of the visible buttons from reached
 * maps, and a jump to the page of the current map. It then either follows the pointer or eases
 * toward a point in points. MoveToPage and InstantMove only store a target, which the snapping
 * branch uses on a later frame when no drag is in progress.
 */
using UnityEngine;

public class HSCameraController : MonoBehaviour {
    public HiddenStoryBehaviour hsBehaviourScript;

    /// <summary>
    /// Horizontal gap in local units between neighbouring page buttons after they are centred.
    /// </summary>
    public float spacing = 2.0f;
    public GameObject container;

    public float dragSpeed = 1.0f;
    /// <summary>
    /// Resting containerPos.x for each page, indexed like buttons and pageContainers;
    /// getNearestPointIndex expects these values in ascending order.
    /// </summary>
    public float[] points;

    public GameObject[] buttons;
    public string[] mapKeys;
    public GameObject[] pageContainers;

    //----  fastSwipe  ----
    [HideInInspector]
    public float animDirection = 1f;
    public float animationSpeed = 1.0f;
    /// <summary>
    /// Upper clamp for containerPos.x; the button rebuild sets it to the point of the last visible
    /// page.
    /// </summary>
    public float max = 10f;

    public float fSwipeTime = 0.4f;
    public float fSwipeMinDist = 1f;
    public float fSwipeMaxDist = 10f;
    public bool fastSwipe = true;
    /// <summary>
    /// Floor on the distance factor in the snap speed, so the last stretch before a point does not
    /// slow toward zero.
    /// </summary>
    public float decelerationTreshold = 0.23f;
    public float vMult = 1.0f;

    public bool buttonsAutoPosition;
    public int buttonsAmount;

    public bool snapToPoints;
    public bool refresh = true;
    public Vector3 camPos, containerPos;
    /// <summary>
    /// Target of the snap animation, taken from points or from a pending MoveToPage target.
    /// </summary>
    public float nearestPoint;
    public int nearestPointIndex;

    [HideInInspector]
    public bool checkOnStartup = true;
    private Vector3 mouseStartPos;
    private Vector3 mousePos;
    private Vector3 cameraStartPos;
    private Vector3 containerStartPos;
    private bool cameraDragging;
    /// <summary>
    /// Lower clamp for containerPos.x.
    /// </summary>
    public float min;


    private Vector3 origin;
    public Vector3 difference;
    // SWIPE
    public bool isFastSwipe;
    private float timeStamp;
    // extra
    public float mouseOffset;
    Vector3 camMouseDownPos;
    public bool dragging;


    public bool mouseUPonDrag;
    // MOVE TO PAGE
    private bool moveToPage;
    private float moveFromPoint;
    private float moveToPoint;

    public bool mapChanged;
    public bool newMapReached;

    MenuBehaviour menuBehaviour;

    void Start() {
        menuBehaviour = FindObjectOfType<MenuBehaviour>();
    }
    void Update() {
        // Counts words that are found but not yet marked read across every page button, then hands
        // the total to HiddenStoryBehaviour and PlayerPrefs.
        if (checkOnStartup) {
            int unreadCounterTemp = 0;
            foreach (GameObject button in buttons) {
                if (button.GetComponent<HSPageButton>()) {
                    foreach (GameObject hiddenStoryWord in button.GetComponent<HSPageButton>().hiddenStoryParts) {
                        if (hiddenStoryWord.GetComponent<HiddenStoryLevelWord>().found) {
                            // GetInt gives 0 for a missing key, so a word never marked read counts
                            // as unread.
                            if (PlayerPrefs.GetInt(hiddenStoryWord.name + "_isRead") != 1) {
                                unreadCounterTemp++;
                            }
                        }
                    }
                }
            }
            hsBehaviourScript.GetComponent<HiddenStoryBehaviour>().unreadCounter = unreadCounterTemp;
            PlayerPrefs.SetInt("unreadHSWordsCount", hsBehaviourScript.GetComponent<HiddenStoryBehaviour>().unreadCounter);
            PlayerPrefs.Save();
            // Setting both flags makes this same frame rebuild the buttons and then move to the
            // current map's page.
            mapChanged = true;
            newMapReached = true;
            checkOnStartup = false;
        }

        // Index 0 is skipped because the first page's button, buttons[0], is shown whatever maps
        // are reached.
        if (newMapReached) {
            buttonsAmount = 0;
            for (int i = 1; i < mapKeys.Length; i++) { // start form 1, omit first page
                if (PlayerPrefs.GetInt(mapKeys[i] + "Reached") == 1) {
                    buttonsAmount += 1;
                }
            }
            foreach (GameObject btn in buttons) {
                btn.SetActive(false);
            }
            buttons[0].SetActive(true);
            // Centres the shown buttons on x = 0; with spacing 2 and three buttons, x is 2i − 2,
            // giving −2, 0 and 2. If no map is reached, the loop does not run and max keeps its
            // old value.
            for (int i = 0; i < buttonsAmount; i++) {
                buttons[i + 1].SetActive(true);
                buttons[i + 1].transform.localPosition = new Vector3(spacing * i - ((spacing * (buttonsAmount - 1)) / 2), buttons[i + 1].transform.localPosition.y, buttons[i + 1].transform.localPosition.z);
                max = points[i + 1];
            }
            // pageAdded reads buttonsAmount, so it has to come after the recount above.
            hsBehaviourScript.hsPortalParts.pageAdded();
            newMapReached = false;
        }

        if (mapChanged) {
            HidePagesContainers();
            string currentMap = PlayerPrefs.GetString("currentMap");
            // The StairsMap test does not depend on i, so that map resolves to page 3 on the first
            // pass. A map with no match in mapKeys queues no jump.
            for (int i = 0; i < mapKeys.Length; i++) {
                if (currentMap == "StairsMap") {
                    InstantMove(3);
                    break;
                }
                if (currentMap == mapKeys[i]) {
                    InstantMove(i);
                    break;
                }
            }
            print("mapChanged");
            if (menuBehaviour) {
                menuBehaviour.languageMenu.hsLocalizationBehaviour.HideParts();
            }
            mapChanged = false;
        }

        // Re-read from the transform every frame, so a position set anywhere else is picked up
        // before the drag or snap step.
        containerPos = -container.transform.localPosition;

        if (dragging) {
            // While dragging, a pending page move is dropped once 0.2 s have passed since the
            // press recorded in OnMouseDown.
            if (moveToPage && Time.unscaledTime - timeStamp > 0.2f) {
                moveToPage = false;
            }
            mouseOffset = mouseStartPos.x - GetMousePos().x;
            // The strip follows the pointer one to one: moving the pointer one world unit left
            // raises containerPos.x by one.
            containerPos.x = containerStartPos.x + (mouseStartPos.x - GetMousePos().x);
            containerPos.x = Mathf.Clamp(containerPos.x, min, max);
            // With refresh off, the clamped position is still computed but not applied to the
            // container.
            if (refresh) {
                container.transform.localPosition = -containerPos;
            }
        } else if (Input.GetButtonUp("Fire1") && snapToPoints) {

        } else {

            // The jump is applied before the nearest-point step, and nearestPoint is set to match,
            // so the snap below sees no distance left to animate.
            if (instantMove) {
                containerPos.x = moveToPoint;
                nearestPoint = moveToPoint;
                container.transform.localPosition = -containerPos;
                instantMove = false;
            }
            // During a fast swipe, the target and direction set earlier are kept.
            if (!isFastSwipe) {

                nearestPointIndex = getNearestPointIndex(containerPos.x);
                nearestPoint = points[getNearestPointIndex(containerPos.x)];

                // A tapped page overrides the nearest point until the strip arrives there.
                if (moveToPage) {
                    nearestPoint = moveToPoint;
                }
                animDirection = Mathf.Sign(nearestPoint - containerPos.x);
            }
            if ((containerPos.x != nearestPoint) && snapToPoints) {
                // Speed is proportional to the remaining distance, with a floor. With
                // animationSpeed 1, vMult 1 and a 0.02 s frame, 2 units away gives a step of 0.04;
                // 0.1 units away uses 0.23 and gives 0.0046.
                float am = Mathf.Abs(nearestPoint - containerPos.x) < decelerationTreshold ? decelerationTreshold : Mathf.Abs(nearestPoint - containerPos.x);
                containerPos.x += ((Time.deltaTime * animDirection) * animationSpeed) * (am * vMult);
                // An overshoot is set exactly onto the target, so the exact-equality checks here,
                // at the arrival test and in HSPageButton can succeed.
                if (((containerPos.x > nearestPoint) && animDirection > 0f) || (((containerPos.x < nearestPoint)) && animDirection < 0f)) {
                    containerPos.x = nearestPoint;
                }
                // A target outside min..max leaves the strip resting at the bound.
                containerPos.x = Mathf.Clamp(containerPos.x, min, max);
                container.transform.localPosition = -containerPos;
            }
        }
        // A page move ends only when the strip lands exactly on its point.
        if (moveToPage) {
            if (containerPos.x == moveToPoint) {
                moveToPage = false;
            }
        }
    }
    /// <summary>
    /// Stores the pointer, time and container position that dragging and the 0.2 s page-move cutoff
    /// measure from.
    /// </summary>
    void OnMouseDown() {
        dragging = true;
        mouseStartPos = GetMousePos();
        timeStamp = Time.unscaledTime;
        containerStartPos = -container.transform.localPosition;
    }
    void OnMouseDrag() {
        dragging = true;
    }
    void OnMouseUp() {
        dragging = false;
    }
    /// <summary>
    /// Converts the pointer through the main camera; callers use only x.
    /// </summary>
    Vector3 GetMousePos() {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// Returns the index of an exact match, 0 below the first point, the last index above the last
    /// point, and otherwise the closer neighbour, with ties going to the higher index. For points
    /// {0, 10, 20}, pos 4 gives 0 and pos 5 gives 1. It returns −1 when no branch matches, as with
    /// an empty array.
    /// </summary>
    public int getNearestPointIndex(float pos) {
        for (int i = 0; i < points.Length; i++) {
            if (pos == points[i]) {
                return i;
            } else {
                if (pos < points[i]) {
                    if (i == 0) {
                        return i;
                    } else if (pos - points[i - 1] < points[i] - pos) {
                        return i - 1;
                    } else {
                        return i;
                    }
                } else if (pos > points[i] && i == points.Length - 1) {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Queues an animated move; the snap branch carries it out while no drag is in progress.
    /// </summary>
    public void MoveToPage(int pageIndex) {
        moveToPage = true;
        moveToPoint = points[pageIndex];
    }
    private bool instantMove;
    /// <summary>
    /// Queues a jump with no animation, applied on the next frame without a drag. It shares
    /// moveToPoint with MoveToPage.
    /// </summary>
    public void InstantMove(int pageIndex) {
        instantMove = true;
        moveToPoint = points[pageIndex];
        print("instantMove  " + pageIndex);
    }

    /// <summary>
    /// Shows only the current map's container, using the same StairsMap-to-index-3 rule as Update;
    /// with no match, every container stays hidden.
    /// </summary>
    public void HidePagesContainers() {
        foreach (GameObject pgCont in pageContainers) {
            pgCont.SetActive(false);
        }
        for (int i = 0; i < mapKeys.Length; i++) {
            if (PlayerPrefs.GetString("currentMap") == "StairsMap") {
                pageContainers[3].SetActive(true);
                break;
            } else {
                if (PlayerPrefs.GetString("currentMap") == mapKeys[i]) {
                    pageContainers[i].SetActive(true);
                }
            }
        }
    }
}
