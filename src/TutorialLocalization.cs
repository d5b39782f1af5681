/*
 * Replaces the tutorial text with a translation when a non-English language is stored in
 * PlayerPrefs. LoadLocalization reads a language resource file and cuts out the blocks for
 * levelName and levelEndName. It fills localizationLines with the step-by-step text and
 * endTextScripts with the ending. Update then follows the shared level progress: the text fades
 * out toward each half step, swaps to the line for the next rounded step, and fades back in. At
 * progress 5 it fades in a background and story text and ramps up the camera blur, bringing one
 * end text in with it.
 */
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using LeTai.Asset.TranslucentImage;



public class TutorialLocalization : MonoBehaviour
{
    public GameObject tutorialText;
    public float progress;
    public float result;
    LevelMainProgress levelMainProgressScript;

    public bool startState;
    public TextMeshPro localizationText;
    public TextMeshPro[] endTextScripts;
    public GameObject[] endTextControlParent;

    public bool isActive;
    bool isActivePrev;

    /// <summary>
    /// Stays EN until LoadLocalization stores another language; while EN, Update does nothing.
    /// </summary>
    string language = "EN";

    public List<string> localizationLines = new List<string>();
    public List<string> endTextLines = new List<string>();

    public TextAsset LTextSourceFile;

    int LTextStartIndex;
    int LTextEndIndex;
    string LTextSubstring;

    Color color;

    public bool mouseIsUp;

    public float textInSpeed = 0.8f;
    public float textVelocity = 0.1f;
    public float textOutSpeed = 0.2f;

    public string levelName = "Tutorial";
    public string levelEndName = "TutorialEnd";

    TranslucentImageSource blurCamScrpt;
    float blurInSpeed = 200;
    float blurOutSpeed = 200;
    float startBlur;
    float endBlur = 30;
    float blurSize;
    float newBlurSize = 30;

    public GameObject background;
    SpriteRenderer backgroundSR;
    float backMaxAlpha = 1;

    Color backgroundColor;
    float backgroundSpeed = 1;

    public GameObject storyText;

    float fontSize;
    float characterSpacing;
    float lineSpacing;

    bool beforeMidle;
    bool prevBeforeMidle;

    private void Start()
    {
        // An empty or EN setting keeps the built-in English text: the object deactivates itself
        // and the rest of Start is skipped.
        if (PlayerPrefs.GetString("language") != "" && PlayerPrefs.GetString("language") != "EN")
            LoadLocalization(PlayerPrefs.GetString("language"));
        else
        {
            gameObject.SetActive(false);
            return;
        }

        backgroundSR = background.GetComponent<SpriteRenderer>();

        backgroundSR.color = new Color(0, 0, 0, 0);
        storyText.GetComponent<TextMeshPro>().faceColor = new Color(1, 1, 1, 0);

        blurCamScrpt = Camera.main.GetComponent<TranslucentImageSource>();
        Camera l_camera = GameObject.Find("LocalizationCamera").GetComponent<Camera>();
        // Gives the localization camera the main camera's orthographic size.
        if (l_camera) l_camera.orthographicSize = Camera.main.orthographicSize;

        levelMainProgressScript = Camera.main.GetComponent<LevelMainProgress>();

        // LoadLocalization above ran before levelMainProgressScript was assigned, so here the
        // first line was picked by startState. The text is then hidden until Update fades it in.
        color = localizationText.color;
        color.a = 0;
        localizationText.color = color;

        foreach (TextMeshPro script in endTextScripts)
        {
            script.color = new Color(1, 1, 1, 0);
        }        
    }

    /// <summary>
    /// Loads the file at the Resources path Localization/&lt;language&gt;/&lt;language&gt;, for
    /// example Localization/KO/KO, and rebuilds both line lists. EN only stores the language and
    /// returns.
    /// </summary>
    public void LoadLocalization(string language)
    {
        this.language = language;

        if (language == "EN") return;

        LTextSourceFile = Resources.Load("Localization/" + language + "/" + language) as TextAsset;

        // Splitting on newlines leaves the rest of the header line first and the text before
        // *endOfBlock last; both are dropped, so only the lines in between remain.
        localizationLines = new List<string>(ParseLocalizationLines(levelName).Split('\n'));
        localizationLines.RemoveAt(0);
        localizationLines.RemoveAt(localizationLines.Count - 1);

        for (int i = 0; i < localizationLines.Count; i++)
        {
            // The file stores tabs, no-break spaces and line breaks as the literal text \t,
            // \U000000A0 and _; these become the real characters here.
            localizationLines[i] = localizationLines[i].Replace("\\t", "\t");
            localizationLines[i] = localizationLines[i].Replace("\\U000000A0", "\u00A0");
            localizationLines[i] = localizationLines[i].Replace("_", "\n");

            // For ZHS, JP and KO a TextMeshPro font tag is prepended, selecting another font asset
            // for the whole line.
            if (language == "ZHS" || language == "JP") localizationLines[i] = localizationLines[i].Insert(0, "<font=\"Hiragino\">");
            if (language == "KO") localizationLines[i] = localizationLines[i].Insert(0, "<font=\"Gothic\">");
        }

        // These values were just set by parsing the levelName header; a block without a descriptor
        // leaves them as they were.
        localizationText.fontSize = fontSize;
        localizationText.characterSpacing = characterSpacing;
        localizationText.lineSpacing = lineSpacing;

        endTextLines = new List<string>(ParseLocalizationLines(levelEndName).Split('\n'));
        endTextLines.RemoveAt(0);
        endTextLines.RemoveAt(endTextLines.Count - 1);

        // endTextScripts needs at least as many entries as the end block has lines; font values
        // here come from the levelEndName header if it has one.
        for (int i = 0; i < endTextLines.Count; i++)
        {
            endTextScripts[i].text = endTextLines[i];

            if (language == "ZHS" || language == "JP") endTextScripts[i].text = endTextScripts[i].text.Insert(0, "<font=\"Hiragino\">");
            if (language == "KO") endTextScripts[i].text = endTextScripts[i].text.Insert(0, "<font=\"Gothic\">");

            endTextScripts[i].fontSize = fontSize;
            endTextScripts[i].characterSpacing = characterSpacing;
            endTextScripts[i].lineSpacing = lineSpacing;
        }

        if (levelMainProgressScript)
        {
            localizationText.text = localizationLines[Mathf.RoundToInt(levelMainProgressScript.levelProgress)];
        }
        else
        {
            localizationText.text = localizationLines[startState ? 0 : localizationLines.Count - 1];
        }
            
    }

    /// <summary>
    /// Returns the text of the block headed by "*" plus key, up to the next *endOfBlock. The header
    /// may carry a bracketed descriptor such as [10*0.5*1.2], read as font size, character spacing
    /// and line spacing.
    /// </summary>
    string ParseLocalizationLines(string key)
    {
        // Takes the first match, which can also be the start of a longer key, so the Tutorial
        // block must come before TutorialEnd in the file.
        int startIndex = LTextSourceFile.text.IndexOf("*" + key);
        int endIndex = LTextSourceFile.text.IndexOf("*endOfBlock", startIndex);

        // The bracket counts only if it starts within key.Length characters after the key, so a
        // descriptor must follow the key almost directly.
        int descriptIndex = LTextSourceFile.text.IndexOf("[", startIndex + key.Length, key.Length + 1);
        string blockText;
        if (descriptIndex != -1)
        {
            int traitIndexEnd = LTextSourceFile.text.IndexOf("]", descriptIndex);
            int fontSizeIndexEnd = LTextSourceFile.text.IndexOf("*", descriptIndex);
            int characterSpacingIndexEnd = LTextSourceFile.text.IndexOf("*", fontSizeIndexEnd + 1);

            // Invariant culture reads "0.5" the same on every device, whatever decimal separator
            // the system locale uses.
            fontSize = float.Parse(LTextSourceFile.text.Substring(descriptIndex + 1, fontSizeIndexEnd - descriptIndex - 1), CultureInfo.InvariantCulture);
            characterSpacing = float.Parse(LTextSourceFile.text.Substring(fontSizeIndexEnd + 1, characterSpacingIndexEnd - fontSizeIndexEnd-1), CultureInfo.InvariantCulture);
            lineSpacing = float.Parse(LTextSourceFile.text.Substring(characterSpacingIndexEnd + 1, traitIndexEnd - characterSpacingIndexEnd-1), CultureInfo.InvariantCulture);

            // With a descriptor the block starts after "]", otherwise right after the key; both
            // end just before *endOfBlock.
            blockText = LTextSourceFile.text.Substring(traitIndexEnd + 1, endIndex - traitIndexEnd - 1);
        }
        else blockText = LTextSourceFile.text.Substring(startIndex + key.Length + 1, endIndex - (startIndex + key.Length + 1));

        return blockText;
    }



    void Update()
    {
        if (language == "EN") return;

        progress = levelMainProgressScript.levelProgress;
        // Turns the fractional progress into an alpha of 1 at whole steps and 0 at half steps. For
        // example, 2.25 and 2.75 both give 0.5, and 2.1 gives 0.8; beforeMidle marks the first
        // half.
        result = progress % 1;

        if (result < 0.5f)
        {
            beforeMidle = true;
            result = 1 - Mathf.InverseLerp(0, 0.5f, result);
        }
        else
        {
            beforeMidle = false;
            result = 1 - Mathf.InverseLerp(1, 0.5f, result);
        }

        // Alpha is only written strictly between 0 and 1 and while progress lies between 0.5 and
        // 4.5, so outside that range the text keeps its last alpha.
        if (result != 0 & result != 1 & progress > 0.5f && progress < 4.5f)
        {
            color = localizationText.color;
            color.a = Mathf.Clamp01(result);
            localizationText.color = color;

            // Crossing the half step swaps in the next line while the text is invisible. The index
            // is the rounded progress, so at 2.6 it picks line 3.
            if (prevBeforeMidle != beforeMidle)
            {
                localizationText.text = localizationLines[Mathf.RoundToInt(levelMainProgressScript.levelProgress)];
            }
        }

        prevBeforeMidle = beforeMidle;

        // Toggling isActive from outside refreshes the shown line for the current rounded
        // progress.
        if (isActive != isActivePrev)
        {
            if (levelMainProgressScript)
            {
                localizationText.text = localizationLines[Mathf.RoundToInt(levelMainProgressScript.levelProgress)];
            }
            else
            {
                localizationText.text = localizationLines[startState ? 0 : localizationLines.Count - 1];
            }
        }

        // Progress of exactly 5 is the end state; everything below repeats each frame while it
        // holds.
        if (progress == 5)
        {
            foreach (TextMeshPro script in endTextScripts)
            {
                script.gameObject.SetActive(true);
            }

            // A background parked at x = -20 is moved to the origin; any other position is left
            // alone.
            if (background.transform.localPosition.x == -20)
            {
                background.transform.localPosition = new Vector3(0, 0, 0);
            }

            // Background alpha rises by backgroundSpeed per second, so from 0 it reaches 1 in one
            // second; the story text is set one frame's step ahead of it.
            if (backgroundSR.color.a <= backMaxAlpha)
            {
                backgroundColor = backgroundSR.color;
                backgroundColor.a = Mathf.Clamp(backgroundColor.a + Time.deltaTime * backgroundSpeed, 0, backMaxAlpha);
                backgroundSR.color = backgroundColor;

                Color color = storyText.GetComponent<TextMeshPro>().faceColor;
                color.a = Mathf.Clamp01(backgroundColor.a + Time.deltaTime * backgroundSpeed);
                storyText.GetComponent<TextMeshPro>().faceColor = color;
            }

            // Blur moves toward newBlurSize at 200 units per second, about 0.15 s from 0 to 30. It
            // stops once it arrives or the background is fully opaque, and maxUpdateRate is 30
            // only while it moves.
            if (newBlurSize != blurSize && backgroundColor.a != 1)
            {
                blurCamScrpt.maxUpdateRate = 30;
                float sign = Mathf.Sign(newBlurSize - blurSize);
                blurSize += sign * Time.deltaTime * (mouseIsUp ? blurOutSpeed : blurInSpeed);
                blurSize = Mathf.Clamp(blurSize, startBlur, endBlur);
                blurCamScrpt.Strength = blurSize;
                blurCamScrpt.preview = blurSize > 0;
                // endTextScripts[1] fades with the blur: at blurSize 15 of 30 its alpha is 0.5.
                changeTextMeshProAlpha(endTextScripts[1], Mathf.InverseLerp(0, newBlurSize, blurSize));
            }
            else
                blurCamScrpt.maxUpdateRate = 0;
        }

        isActivePrev = isActive;
    }

    /// <summary>
    /// Sets only the alpha, clamped to 0..1, keeping the RGB.
    /// </summary>
    void changeTextMeshProAlpha(TextMeshPro item, float alpha)
    {
        Color color = item.color;
        color.a = Mathf.Clamp01(alpha);
        item.color = color;
    }

    /// <summary>
    /// Moves alpha one frame's step toward newAlpha, dividing by the chosen speed minus
    /// textVelocity: with defaults a full fade takes about 0.7 s in and 0.1 s out. It works through
    /// the shared color field.
    /// </summary>
    void fadeText(TextMeshPro item, float newAlpha)
    {
        color = item.color;
        if (newAlpha != color.a)
        {
            float sign = Mathf.Sign(newAlpha - color.a);
            color.a += sign * Time.deltaTime / ((mouseIsUp ? textOutSpeed: textInSpeed) - textVelocity);
            color.a = Mathf.Clamp01(color.a);
            item.color = color;
        }
    }
}
