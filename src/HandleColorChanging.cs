/*
 * When the CircularAnimation settles on an anchor after a release, swipe control passes to each
 * ColorChangingItem whose anchor matches. That item's collider is enabled, its container's
 * background animation is turned on, backgroundObject is set to its handle, and the sign of
 * mouseMultiplier is set from mirrorDirrection. The color dots fade in while the animation is
 * between points.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandleColorChanging : MonoBehaviour {

    private Renderer[] colorDotsRenderers;

    [SerializeField] public List<ColorChangingItem> items = new List<ColorChangingItem>();

    [SerializeField] public List<GameObject> colorDots = new List<GameObject>();

    private float colorDotAlpha;
    public float animationProgress;

    private float itemMultiplier;

    private CircularAnimation circularAnimation;

    private int circAnimPrevNearestIndex;

    private int startNearestIndex;

    private CircularObjectController circularObjectController;

    public bool disableOtherBackAnims = true;

    private levelComplitedIndication levelComplitedIndicationScript;

    private bool mouseDown;

    /// <summary>
    /// This starts true so the handover runs once at startup. OnMouseUp sets it again and Update
    /// clears it after applying, so the handover runs once per release, after settling.
    /// </summary>
    bool setHandles = true;

    // Use this for initialization
    void Start() {
        levelComplitedIndicationScript = Camera.main.GetComponent<levelComplitedIndication>();
        circularAnimation = GetComponent<CircularAnimation>();

        colorDotsRenderers = new Renderer[colorDots.Count];

        for (int i = 0; i < colorDotsRenderers.Length; i++) {
            colorDotsRenderers[i] = colorDots[i].GetComponent<Renderer>();
        }

    }

    // Update is called once per frame
    void Update() {
        animationProgress = circularAnimation.animationProgress;

        if (setHandles) {
            // The handover waits for an exact match with the nearest anchor, which means the
            // return animation has finished.
            if (circularAnimation.anchors[circularAnimation.nearestIndex] == animationProgress) {

                // Every item is reset first, so only items matching the current anchor end up
                // active. This requires each container to have a SwipeStackNewBehaviour.
                foreach (ColorChangingItem item in items) {
                    if (item.activeCollider) {
                        item.activeCollider.enabled = false;
                    }
                    if (disableOtherBackAnims) {
                        item.container.GetComponent<SwipeStackNewBehaviour>().animateBackground = false;
                    }
                }
                // After the level is completed, all items stay disabled.
                if (levelComplitedIndicationScript.levelCompleted == false) {
                    for (int ic = 0; ic < items.Count; ic++) {
                        // The match is exact, and if several items share an anchor, each one of
                        // them is activated.
                        if (items[ic].anchor == animationProgress) {
                            if (items[ic].activeCollider) {
                                items[ic].activeCollider.enabled = true;
                            }
                            if (disableOtherBackAnims) {
                                items[ic].container.GetComponent<SwipeStackNewBehaviour>().animateBackground = true;
                            }
                            items[ic].container.GetComponent<SwipeStackNewBehaviour>().backgroundObject = items[ic].handle;

                            itemMultiplier = items[ic].container.GetComponent<SwipeStackNewBehaviour>().mouseMultiplier;
                            // The magnitude is kept and only the sign is set. For example, -2
                            // becomes 2 without mirroring and -2 with it.
                            itemMultiplier = Mathf.Abs(itemMultiplier) * (items[ic].mirrorDirrection ? -1f : 1f);
                            items[ic].container.GetComponent<SwipeStackNewBehaviour>().mouseMultiplier = itemMultiplier;
                        }
                    }
                }
                setHandles = false;
            }
        }

        colorDotAlpha = circularAnimation.betweenPoints ? 1 : 0;
        // The dots fade every frame, regardless of setHandles. With speed 0.2 at 60 fps, each step
        // is about 0.083.
        for (int i = 0; i < colorDotsRenderers.Length; i++) {
            fade(colorDotsRenderers[i], colorDotAlpha, 0.2f);
        }

        circAnimPrevNearestIndex = circularAnimation.nearestIndex;
    }

    private void OnMouseUp() {
        mouseDown = false;
        setHandles = true;
    }

    private void OnMouseDown() {
        startNearestIndex = circularAnimation.nearestIndex;
        mouseDown = true;
    }

    private void OnMouseDrag() {
        mouseDown = true;
    }

    void fade(Renderer item, float newAlpha, float speed) {
        Color col = item.material.color;
        if (newAlpha != col.a) {
            float sign = Mathf.Sign(newAlpha - col.a);
            col.a = col.a + sign * Time.deltaTime / speed;
            col.a = Mathf.Clamp(col.a, 0, 1);
            item.material.color = col;
        }
    }

    void setAlpha(GameObject item, float alpha, float minAlpha = 0f, float maxAlpha = 1f) {
        Color col = item.GetComponent<Renderer>().material.color;
        col.a = alpha;
        col.a = Mathf.Clamp(col.a, minAlpha, maxAlpha);
        item.GetComponent<Renderer>().material.color = col;
    }

    float roundFloat(float data, int digits = 0) {
        return Mathf.Round(data * Mathf.Pow(10, digits)) / Mathf.Pow(10, digits);
    }
}
