/*
 * Enables the one collider whose anchor matches the position where the CircularAnimation rests,
 * and fades the color dots in while the animation is between points and out while it rests. Start
 * caches components and takes the animation's anchors list, and Update compares progress against
 * it each frame. The colliders list is indexed in parallel with anchors.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandleColorChange : MonoBehaviour {

    private float colorDotAlpha;
    public List<float> anchors = new List<float>();
    public List<Collider2D> colliders = new List<Collider2D>();
    [SerializeField] public List<GameObject> colorDots = new List<GameObject>();
    public List<Color> colors = new List<Color>();
    public List<GameObject> handles = new List<GameObject>();

    public GameObject fadeLine;
    public GameObject circleDot;
    public float dotMinAlpha = 0.6f;
    public float dotMaxAlpha = 1.0f;
    public float dotAlphaSpeed = 1.0f;
    public float lineMinAlpha = 0.4f;
    public float lineMaxAlpha = 1.0f;

    public Collider2D remoteCollider;

    public AudioClip LockOpenSound;
    public AudioClip LockCloseSound;

    public bool goalAtZero;

    public float animationProgress;
    public float progressStartPoint;
    public float progressEndPoint;
    public float localProgress;
    float prevLocalProgress;

    private CircularAnimation circularAnimation;
    private levelComplitedIndication levelComplitedIndicationScript;
    private AlphaControl[] dotsAC;

    private void Start() {

        levelComplitedIndicationScript = Camera.main.GetComponent<levelComplitedIndication>();
        circularAnimation = GetComponent<CircularAnimation>();
        // List is a reference type, so this shares the animation's list rather than copying it,
        // and changes on either side are seen by both.
        anchors = circularAnimation.anchors;

        // dotsAC matches colorDots in length, with null entries where a dot has no AlphaControl.
        dotsAC = new AlphaControl[colorDots.Count];

        for (int i = 0; i < colorDots.Count; i++) {
            if (colorDots[i].GetComponent<AlphaControl>()) {
                dotsAC[i] = colorDots[i].GetComponent<AlphaControl>();
            }
        }
    }

    private void Update() {
        animationProgress = circularAnimation.animationProgress;
        if (levelComplitedIndicationScript.levelCompleted == false) {
            // Disabling every collider first means at most one is enabled, and none while progress
            // lies between anchors. Once the level is completed, the colliders keep their last
            // state.
            for (int i = 0; i < colliders.Count; i++) {
                colliders[i].enabled = false;
            }
            for (int i = 0; i < anchors.Count; i++) {
                // This is an exact float match, so progress must equal an anchor value. The
                // colliders list must be at least as long as the index of any matched anchor, and
                // a null entry ends the search.
                if (anchors[i] == animationProgress) {
                    if (!colliders[i]) break;
                    colliders[i].enabled = true;
                    break;
                }
            }
        }

        colorDotAlpha = circularAnimation.betweenPoints ? 1 : 0;
        // dotsAC[0] serves as the reference for every dot. An entry stays null when its dot has no
        // AlphaControl, and is skipped.
        if (colorDotAlpha != dotsAC[0].relativeAlpha) {
            for (int i = 0; i < colorDots.Count; i++) {
                if (dotsAC[i]) fadeDot(dotsAC[i], colorDotAlpha, 0.2f);
            }
        }

        prevLocalProgress = localProgress;
    }

    /// <summary>
    /// Steps toward the target by deltaTime / speed each frame. With speed 0.2, a full 0-to-1 fade
    /// takes about 0.2 s. Because targets here are 0 or 1, Clamp01 stops the step exactly on the
    /// target.
    /// </summary>
    void fadeDot(AlphaControl aControl, float newAlpha, float speed) {
        if (newAlpha != aControl.relativeAlpha) {
            float sign = Mathf.Sign(newAlpha - aControl.relativeAlpha);
            aControl.relativeAlpha = Mathf.Clamp01(aControl.relativeAlpha + sign * Time.deltaTime / speed);
        }
    }

    /// <summary>
    /// This works the same way on the material color, and objects without a Renderer are skipped.
    /// </summary>
    void fade(GameObject item, float newAlpha, float speed) {
        if (item.GetComponent<Renderer>()) {
            Color col = item.GetComponent<Renderer>().material.color;
            if (newAlpha != col.a) {
                float sign = Mathf.Sign(newAlpha - col.a);
                col.a = col.a + sign * Time.deltaTime / speed;
                col.a = Mathf.Clamp(col.a, 0, 1);
                item.GetComponent<Renderer>().material.color = col;
            }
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
