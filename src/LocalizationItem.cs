/*
 * Shows one translated block of text over its English counterpart and fades it in and out.
 * LoadLocalization reads Localization/<language>/<language> from Resources and finds the block
 * that starts with "*" plus levelName and ends at "*endOfBlock". It takes font size, character
 * spacing and line spacing from a bracket after the name, or from *DefaultTextSettings, and turns
 * the block's inner lines into localizationLines. The rounded levelProgress of LevelMainProgress
 * picks the line shown; if the camera has no LevelMainProgress, startState picks it. Update picks
 * the line again whenever isActive, which is set from outside, changes, and fades the text toward
 * full or zero alpha.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class LocalizationItem : MonoBehaviour
{
    LevelMainProgress levelMainProgressScript;
    public TextAnimation englishText;
    public bool startState;
    public TextMeshPro localizationText;
    public List<string> localizationLines = new List<string>();
    public float textInSpeed = 0.8f;
    public float textVelocity = 0.1f;
    public float textOutSpeed = 0.2f;
    public bool isActive;
    bool isActivePrev;

    public TextAsset LTextSourceFile;
    public List<string> sourceFileLines = new List<string>();
    public string levelName;

    public List<GameObject> shadowBlocks = new List<GameObject>();
    Color color;

    public bool mouseIsUp;
    public TextMesh levelCompletedText;
    string levelCompletedTextKey = "LevelCompleted";
    [HideInInspector]
    public string levelCompletedENText;

    float fontSize;
    float characterSpacing;
    float lineSpacing;
    LanguageMenu languageMenu;

    void Start ()
    {
        languageMenu = FindObjectOfType<LanguageMenu>();

        // An empty levelName falls back to the active scene name, which then selects the block.
        if (levelName == "")
        {
            levelName = SceneManager.GetActiveScene().name;
        }

        levelMainProgressScript = Camera.main.GetComponent<LevelMainProgress>();
        // Starts fully transparent, so the text stays hidden until isActive fades it in.
        localizationText.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        if (levelCompletedText)
        {
            // Keeps the English completion text before setAndParseLine replaces it.
            levelCompletedENText = levelCompletedText.text;
        }

        // Nothing is loaded when no language or "EN" is saved; localizationLines then keeps its
        // Inspector contents.
        if (PlayerPrefs.GetString("language") != "" && PlayerPrefs.GetString("language") != "EN")
        {
            LoadLocalization(PlayerPrefs.GetString("language"));
        }
    }

    public void LoadLocalization(string language)
    {
        LTextSourceFile = Resources.Load("Localization/" + language + "/" + language) as TextAsset;

        string searchString = levelName;
        // beginIndex points at the "*", so beginIndex + searchString.Length + 1 is the first
        // character after the name.
        int beginIndex = LTextSourceFile.text.IndexOf("*" + searchString);
        int endIndex = LTextSourceFile.text.IndexOf("*endOfBlock",
                                                               beginIndex);
        // Looks only at the character right after the name, so a '[' in the block's lines or a
        // later block is not picked up.
        int beginParamsIndex = LTextSourceFile.text.IndexOf("[", beginIndex + searchString.Length + 1, 1);

        bool usesDefaultSettings = (beginParamsIndex == -1);

        if (beginParamsIndex == -1)
        {
            string defaultSettingsTag = "*DefaultTextSettings";
            // beginParamsIndex then points at the character after the tag, which the parsing below
            // treats like an opening bracket.
            beginParamsIndex = LTextSourceFile.text.IndexOf("*DefaultTextSettings") + defaultSettingsTag.Length;
        }

        // The parameter format is "[size*spacing*lineSpacing]". Size runs from after the opening
        // character to the first "*", spacing to the next "*", and line spacing to "]". Example:
        // "[5.5*2*-10]" gives 5.5, 2 and -10.
        int endParamsIndex = LTextSourceFile.text.IndexOf("]", beginParamsIndex);

        int sizeBeginIndex = LTextSourceFile.text.IndexOf("*", beginParamsIndex);

        int charBeginIndex = LTextSourceFile.text.IndexOf("*", sizeBeginIndex + 1);

        // InvariantCulture makes "." the decimal separator whatever the device locale is.
        localizationText.fontSize = float.Parse(LTextSourceFile.text.Substring(beginParamsIndex + 1, sizeBeginIndex - beginParamsIndex - 1), CultureInfo.InvariantCulture);
        localizationText.characterSpacing = float.Parse(LTextSourceFile.text.Substring(sizeBeginIndex + 1, charBeginIndex - sizeBeginIndex - 1), CultureInfo.InvariantCulture);
        localizationText.lineSpacing = float.Parse(LTextSourceFile.text.Substring(charBeginIndex + 1, endParamsIndex - charBeginIndex - 1), CultureInfo.InvariantCulture);

        string contentString;

        if (usesDefaultSettings)
        {
            // Without a bracket, the content starts right after the name.
            contentString = LTextSourceFile.text.Substring(beginIndex + searchString.Length + 1, endIndex - (beginIndex + searchString.Length + 1));
        }
        else
        {
            contentString = LTextSourceFile.text.Substring(endParamsIndex + 1, endIndex - endParamsIndex - 1);
        }

        // Splitting also yields the text before the first newline and after the last one; both are
        // dropped, leaving only the lines between them.
        localizationLines = new List<string>(contentString.Split('\n'));
        localizationLines.RemoveAt(0);
        localizationLines.RemoveAt(localizationLines.Count - 1);

        for (int i = 0; i < localizationLines.Count; i++)
        {
            // Escapes in the file become real characters: "\t" becomes a tab, "\U000000A0" a
            // no-break space and "_" a line break, so one file line can show several lines.
            localizationLines[i] = localizationLines[i].Replace("\\t", "\t");
            localizationLines[i] = localizationLines[i].Replace("\\U000000A0", "\u00A0");
            localizationLines[i] = localizationLines[i].Replace("_", "\n");

            // For "ZHS", "JP" and "KO", each line starts with a font tag, so the whole line uses
            // that font.
            if (language == "ZHS" || language == "JP")
            {
                localizationLines[i] = localizationLines[i].Insert(0, "<font=\"Hiragino\">");
            }

            if (language == "KO")
            {
                localizationLines[i] = localizationLines[i].Insert(0, "<font=\"Gothic\">");
            }
        }

        if (levelMainProgressScript)
        {
            // The rounded progress picks the line: a levelProgress of 2.6 shows index 3, the
            // fourth line. The rounded value must stay below the line count.
            localizationText.text = localizationLines[Mathf.RoundToInt(levelMainProgressScript.levelProgress)];
        }
        else
        {
            // Without LevelMainProgress, startState picks the first line; otherwise the last line
            // is used.
            localizationText.text = localizationLines[(startState) ? 0 : localizationLines.Count - 1];
        }

        if (levelCompletedText)
        {
            setAndParseLine(levelCompletedText, levelCompletedTextKey);
        }

        if (language == "ZHS" || language == "JP" || language == "KO")
        {
            // These three languages use Midline alignment; all others use Center.
            localizationText.alignment = TextAlignmentOptions.Midline;
        }
        else
        {
            localizationText.alignment = TextAlignmentOptions.Center;
        }
    }

    void setAndParseLine(TextMesh textItem, string key)
    {
        // Without a LanguageMenu in the scene, the completion text keeps its English value.
        if (!languageMenu)
            { return; }

        fontSize = 0.0f;
        characterSpacing = 0.0f;
        lineSpacing = 0.0f;
        // Only the first returned line is used. The size comes back through the out value and is
        // rounded, because TextMesh takes an integer font size.
        textItem.text = languageMenu.ParseLocalization(LTextSourceFile, key, false, out fontSize, out characterSpacing, out lineSpacing)[0];
        textItem.fontSize = Mathf.RoundToInt(fontSize);

        if (languageMenu.language == "ZHS" || languageMenu.language == "JP") {
            // Drops that many characters from the start, so for "ZHS" and "JP" the returned line
            // must begin with this tag; the same holds for "KO" below.
            textItem.text = textItem.text.Remove(0, "<font=\"Hiragino\">".Length);
        }

        if (languageMenu.language == "KO")
        {
            textItem.text = textItem.text.Remove(0, "<font=\"Gothic\">".Length);
        }
    }

    void Update ()
    {
        // The line is picked again only when isActive flips, so progress made in the meantime
        // appears at the next press or release.
        if (isActive != isActivePrev)
        {
            if (levelMainProgressScript)
            {
                localizationText.text = localizationLines[Mathf.RoundToInt(levelMainProgressScript.levelProgress)];
            }
            else
            {
                localizationText.text = localizationLines[(startState) ? 0 : localizationLines.Count - 1];
            }
        }

        // Runs every frame; fadeText makes no change once alpha equals the target.
        fadeText(localizationText, (isActive) ? 1.0f : 0.0f);

        isActivePrev = isActive;
    }

    void fadeText(TextMeshPro item, float newAlpha)
    {
        color = item.color;

        if (newAlpha != color.a)
        {
            float direction = Mathf.Sign(newAlpha - color.a);
            // Example: textOutSpeed 0.2 minus textVelocity 0.1 makes a full fade-out after release
            // take 0.1 s.
            color.a += direction * Time.deltaTime / ((mouseIsUp ? textOutSpeed : textInSpeed) - textVelocity);
            color.a = Mathf.Clamp01(color.a);

            item.color = color;
        }
    }
}
