/*
 * Tracks the moves left for a level's gold and silver prizes and drives the counter text, the
 * prize icons and their animation. Start chooses default or colorblind colors, places the object
 * below the hidden story button, shows the gold counter and sets the animation to animPoint. While
 * moves do not exceed silverMoves, Update reacts each frame to a change in the move count from
 * LevelMainProgress. The checkPrize and changePrize flags carry work over to later frames, which
 * run it once the level progress is a whole number and the animation has returned to its start.
 * SetColorblindColor recolors the icons when the mode changes.
 */
using UnityEngine;

public class ExpertMode : MonoBehaviour
{
    /// <summary>
    /// The counter shows goldMoves minus moves while moves stay below goldMoves, and silverMoves
    /// minus moves after that.
    /// </summary>
    public int goldMoves;
    public int silverMoves;

    public GameObject counterText;
    private TextMesh counterTextScript;

    public GameObject endIcon;
    public GameObject icon;
    private SpriteRenderer iconSR;

    private Color defaultGoldColor = new Color(1f, 0.92f, 0.450f);
    private Color cbGoldColor = new Color(1f, 0.8f, 0.0f);
    private Color defaultSilverColor = new Color(0.77f, 0.94f, 1.0f);
    private Color cbSilverColor = new Color(0.9f, 0.9f, 1.0f);           //e6e6ff

    public Color goldColor;
    public Color silverColor;

    private LevelMainProgress progressScript;
    private levelComplitedIndication completeScript;
    private LevelCameraRatioResize levelRatioResize;

    private Animator animator;
    private OneFramePlaybackController playbackScript;
    private bool counterChange;
    private int prevCounter;
    private bool changePrize;
    private bool checkPrize;
    /// <summary>
    /// Normalized animation point that splits the part played on a prize change (0 to animPoint)
    /// from the pulse (animPoint to 1).
    /// </summary>
    public float animPoint = 1.0f/2.0f;

    private MenuBehaviour menuBehaviour;
    private ColorBlindModeMenuButton colorBlindModeMenuButton;

    void Start()
    {
        goldColor = defaultGoldColor;
        silverColor = defaultSilverColor;


        menuBehaviour = FindObjectOfType<MenuBehaviour>();
        colorBlindModeMenuButton = FindObjectOfType<ColorBlindModeMenuButton>();
        AspectRatioAndSize aspTest = FindObjectOfType<AspectRatioAndSize>();

        counterTextScript = counterText.GetComponent<TextMesh>();
        progressScript = Camera.main.GetComponent<LevelMainProgress>();
        completeScript = Camera.main.GetComponent<levelComplitedIndication>();

        if (colorBlindModeMenuButton && colorBlindModeMenuButton.colorBlindMode)
        {
            goldColor = cbGoldColor;
            silverColor = cbSilverColor;
        }

        iconSR = icon.GetComponent<SpriteRenderer>();
        iconSR.color = goldColor;
        endIcon.SetActive(true);
        endIcon.GetComponent<SpriteRenderer>().color = goldColor;
        // The end icon's parent starts scaled to zero; its Animator is enabled only when progress
        // reaches the completion threshold.
        endIcon.transform.parent.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

        // The tablet flag decides which offset is subtracted from the hidden story button's local
        // y.
        if (aspTest && aspTest.hiddenStoryButton)
        {
            transform.position =
                new Vector3(aspTest.hiddenStoryButton.transform.localPosition.x, aspTest.tablet ?
                            aspTest.hiddenStoryButton.transform.localPosition.y - aspTest.expertMode_4_3_offset :
                            aspTest.hiddenStoryButton.transform.localPosition.y - aspTest.expertMode_9_16_offset, transform.position.z);
        }

        animator = GetComponent<Animator>();
        playbackScript = GetComponent<OneFramePlaybackController>();
        playbackScript.playPart(animPoint, animPoint);

        changeFontSize(goldMoves - progressScript.moves);
        counterTextScript.text = (goldMoves - progressScript.moves).ToString();
    }
    void Update()
    {
        // Once moves exceed silverMoves, nothing here runs any more, so the counter and icons keep
        // their last state.
        if (progressScript.moves <= silverMoves)
        {
            // Compared with the count from the previous frame, so each change in moves is handled
            // once.
            counterChange = prevCounter != progressScript.moves;

            // levelProgress % 1 equals 0 only for whole values, such as 3.0 but not 2.5. This
            // block runs when progress sits exactly on progressTreshold.
            if (checkPrize && progressScript.levelProgress % 1.0f == 0 && progressScript.levelProgress == completeScript.progressTreshold)
            {
                endIcon.transform.parent.GetComponent<Animator>().enabled = true;
                if (progressScript.moves > goldMoves && progressScript.moves < silverMoves)
                {
                    playbackScript.playPart(0f, animPoint, true, false, 0);
                }
                checkPrize = false;
            }
            // Waits until the animation is back at 0 and progress rests on a whole value short of
            // the threshold, then switches the icons and counter to silver.
            if (changePrize && playbackScript.animationProgress == 0 && 
                progressScript.levelProgress % 1.0f == 0 && progressScript.levelProgress != completeScript.progressTreshold)
            {
                iconSR.color = silverColor;
                endIcon.GetComponent<SpriteRenderer>().color = silverColor;

                counterTextScript.text = (silverMoves - progressScript.moves).ToString();

                playbackScript.playPart(0.0f, animPoint, false, false, 0);
                changePrize = false;
            }

            if (counterChange)
            {
                // Example with goldMoves 10 and silverMoves 15: 7 moves shows 3 and pulses; 10
                // moves starts the prize change, and the counter later shows 5; 12 moves shows 3
                // against silver; 15 moves only plays the animation.
                if(progressScript.moves < goldMoves)
                {
                    counterTextScript.text = (goldMoves - progressScript.moves).ToString();
                    changeFontSize(goldMoves - progressScript.moves);
                    PulseIcon();
                }
                else if(progressScript.moves == goldMoves)
                {
                    playbackScript.playPart(0f, animPoint, true, false, 0);
                    checkPrize = true;
                    changePrize = true;
                }
                else if(progressScript.moves > goldMoves && progressScript.moves < silverMoves)
                {
                    if ((silverMoves - progressScript.moves) > 0)
                    {
                        counterTextScript.text = (silverMoves - progressScript.moves).ToString();
                    }
                    changeFontSize(silverMoves - progressScript.moves);

                    checkPrize = true;
                    PulseIcon();
                }
                else if(progressScript.moves == silverMoves)
                {
                    if ((silverMoves - progressScript.moves) > 0)
                    {
                        counterTextScript.text = (silverMoves - progressScript.moves).ToString();
                    }
                    playbackScript.playPart(0f, animPoint, true, false, 0);
                    checkPrize = true;
                }
            }
            prevCounter = progressScript.moves;
        }
    }

    private void OnMouseDown()
    {
        if(menuBehaviour)
        {
            menuBehaviour.SoundHapticFeedback("ImpactLight");
            menuBehaviour.expertModeMenuButton.aboutExpertModeBox.showBox();
        }
    }
    public void PulseIcon()
    {
        playbackScript.playPart(animPoint, 1.0f);
    }
    private void changeFontSize(int count)
    {
        // Two-digit counts get the smaller size: a count of 12 gets 32, and a count of 9 gets 40.
        if(count > 9) { counterTextScript.fontSize = 32; }
        else { counterTextScript.fontSize = 40; }
    }
    /// <summary>
    /// Uses iconSR and progressScript, which Start assigns, so this must not be called before Start
    /// has run.
    /// </summary>
    public void SetColorblindColor(bool colorblindEnabled)
    {
        goldColor = colorblindEnabled ? cbGoldColor : defaultGoldColor;
        silverColor = colorblindEnabled ? cbSilverColor : defaultSilverColor;

        // Gold stays while moves are below goldMoves; from goldMoves on, the silver color is used.
        iconSR.color = progressScript.moves < goldMoves ? goldColor : silverColor;
        endIcon.GetComponent<SpriteRenderer>().color = progressScript.moves < goldMoves ? goldColor : silverColor;
    }
}
