/*
 * Drives the tutorial's hint and ending around a swipe line. Each frame Update reads the shared
 * level progress and watches Fire1 presses to tell whether a swipe moved the line to a new whole
 * step. It then sets the arrows Animator's "pause" flag: a successful step pauses the arrows, and
 * uselessMaxTime seconds without one unpauses them as a hint. A release at rounded step 5 ends the
 * level, switches the line off and, after pauseBeforeEnd seconds, sets "endReached" on the text's
 * Animator. LateUpdate separately turns Escape into a fade-out followed by loading the Title
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialLevel : MonoBehaviour
{
    float globalLevelProgress;
    GameObject arrows;
    public GameObject line;
    GameObject hideSquare;
    GameObject levelText;
    public  AudioClip gong;
    bool firstProgress;
    public  float uselessMaxTime = 5;
    float swipelessTimer;
    float noProgressTimer;
    float mDownLineProgress;
    float lastLineSwipe;
    float backAnimStartProgress = 0.5f;

	void Start ()
    {
        arrows = GameObject.Find("Arrows");
        arrows.GetComponent<Animator>().speed = 0.7f;
        levelText = GameObject.Find("TutorialText");
        // Invoke calls these by method name, so renaming ShowLine or ShowArrows stops them from
        // running; the line appears after 0.5 s and the arrow hint after 2.5 s.
        Invoke("ShowLine", 0.5f);
        Invoke("ShowArrows", 2.5f);

        hideSquare = GameObject.Find("Arrows/HideSquare");
        // Cached once so LateUpdate can poll the fade square's alpha every frame.
        fadeSquareRenderer = Camera.main.GetComponent<levelFadeIn>().fadeSquare.GetComponent<Renderer>();
    }

    bool invertArrowsPlayed;
    public float PlayInvertArrows = 2;
    public  float pauseBeforeEnd = 1;
    bool levelCompleted;
    public bool endReached;
    bool arrowsInverted;
    public bool rewind;
    bool stopUselessTimer;
    public float pauseBeforeEndTimer;
    public bool pauseBeforeEndTimerStop;
    bool loadScane;

    Renderer fadeSquareRenderer;

    private void LateUpdate()
    {
        // Escape only starts the fade; the loadScane flag ignores further presses while it runs.
        if (Input.GetKeyDown(KeyCode.Escape) & !loadScane)
        {
            Camera.main.GetComponent<levelFadeIn>().isActive = true;
            loadScane = true;
        }

        // The scene switches only when the fade square's alpha is exactly 1, so the fade must end
        // on that value.
        if (loadScane && fadeSquareRenderer.material.color.a == 1)
        {
            SceneManager.LoadScene("Title");
            loadScane = false;
        }
    }

    // Update is called once per frame
    void Update ()
    {

        globalLevelProgress = GetComponent<LevelMainProgress>().levelProgress;

        // While rewind is set, the line is disabled and its progress runs back one unit per
        // second, with the background animation following it.
        if (rewind)
        {
            

            line.GetComponent<FadeAndColliderSwitch>().isActive = false;

            line.GetComponent<swipeProgressLine>().progress -= Time.deltaTime;

            // Maps the rewinding line progress to the background animation; the start value shifts
            // by one whenever the result leaves the 0..1 range, so the animation keeps cycling.
            float backAnimProgress = backAnimStartProgress - (4 - line.GetComponent<swipeProgressLine>().progress);

            if (backAnimProgress > 1) backAnimStartProgress -= 1;
            if (backAnimProgress < 0) 
            {
                backAnimStartProgress += 1;
            }

            line.GetComponent<swipeProgressLine>().background.GetComponent<swipeObjectAnimation>().animationProgress = backAnimProgress;
        }

        if (Input.GetButton("Fire1"))
        {
            if (Input.GetButtonDown("Fire1"))
            {
                // The line's progress at press time is kept so the release can tell whether the
                // swipe crossed into a new whole step.
                mDownLineProgress = line.GetComponent<swipeProgressLine>().progress;
            }
        }
        else
        {
            if (Input.GetButtonUp("Fire1"))
            {
                // Uses rounded progress, so a release at 4.6 rounds to 5 and finishes the level.
                if (Mathf.RoundToInt(line.GetComponent<swipeProgressLine>().progress) == 5)
                {
                    endReached = true;
                }

                // Example: a press at 1.8 (rounds to 2) and a release at 2.7 (rounds to 3) change
                // the step, so the idle timer restarts and the arrow hint pauses.
                if (!endReached && Mathf.RoundToInt(mDownLineProgress) != Mathf.RoundToInt(line.GetComponent<swipeProgressLine>().progress))
                {
                    noProgressTimer = 0;
                    arrows.GetComponent<Animator>().SetBool("pause", true);
                }
            }
        }

        // Runs every frame once the end is reached: the idle timer is zeroed and frozen so the
        // hint stays paused, and the line and its background sound are switched off.
        if (endReached)
        {
            noProgressTimer = 0;
            stopUselessTimer = true;
            arrows.GetComponent<Animator>().SetBool("pause", true);
            line.GetComponent<FadeAndColliderSwitch>().isActive = false;
            line.GetComponent<swipeProgressLine>().background.GetComponent<AudioSource>().mute = true;
            if (!pauseBeforeEndTimerStop) pauseBeforeEndTimer += Time.deltaTime;

            // Fires once, since the timer is reset and then stopped; with pauseBeforeEnd at its
            // default of 1, the end text animates one second after the final release.
            if (pauseBeforeEndTimer >= pauseBeforeEnd)
            {
                levelText.GetComponent<Animator>().SetBool("endReached", true);
                levelText.GetComponent<Animator>().speed = 1;
                levelText.GetComponent<TextAnimation>().enabled = false;
                pauseBeforeEndTimer = 0;
                pauseBeforeEndTimerStop = true;
            }
        }

        // Counts seconds since the last successful step; with uselessMaxTime at 5, five idle
        // seconds bring the arrows back.
        if (!stopUselessTimer) noProgressTimer += Time.deltaTime;
        
        if (noProgressTimer > uselessMaxTime & !endReached)
        {
            arrows.GetComponent<Animator>().SetBool("pause", false);
        }  

    }

    void ShowArrows()
    {
        arrows.GetComponent<Animator>().SetBool("pause", false);
    }

    void ShowLine()
    {
        line.GetComponent<FadeAndColliderSwitch>().isActive = true;
    }

    /// <summary>
    /// Flips the arrows' current "pause" flag.
    /// </summary>
    void blinkArrows()
    {
        arrows.GetComponent<Animator>().SetBool("pause", !arrows.GetComponent<Animator>().GetBool("pause"));
    }

    void rewindLevel()
    {
        line.GetComponent<FadeAndColliderSwitch>().isActive = false;
    }

}
