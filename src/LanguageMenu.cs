/*
 * Applies the chosen language to the menu and to the localization components in the scene, and
 * parses entries from the per-language text files. Start keeps the English label texts, defaults
 * the saved language to "EN" and links each language button back to this menu. The first Update
 * calls ChangeLanguage. That call saves the choice, sets the menu labels to their English
 * originals or to "*marker" lines from Resources/Localization/<code>/<code>, toggles the camera's
 * LocalizationBehaviour items and tells the tutorial, box and multi-localization scripts to
 * reload. ParseLocalization is the shared reader for single-line and block entries.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LanguageMenu : MonoBehaviour {
    public string language = "EN"; //string that determines language (EN, RU, etc...)

    public MenuBehaviour menuBehaviour;

    private bool initialization = true;

    public GameObject localizationAreaBox;
    public HSTutorialLocalization hsTutorialLocalization;
    public HSLocalizationBehaviour hsLocalizationBehaviour;
    public LocalizationTutorial localizationTutorial;
    public GameObject localizationHelpButton;

    public NewGameBoxLocalization newGameBox;
    public NewGameBoxLocalization quitGameBox;

    public singleMultiLocalization[] multiLocalizationScripts;

    public GameObject[] buttons;
    public TextAsset LTextSourceFile; //suite of strings to be read for menu language
    /// <summary>
    /// Indexed like menuLabels; entries whose label was blank at Start stay null.
    /// </summary>
    private string[] englishMenuLabels; //list of strings
    /// <summary>
    /// Paired by index with menuLabels: the line for marker i becomes the text of label i, so
    /// menuMarkers must not be longer than menuLabels.
    /// </summary>
    public string[] menuMarkers; //list of strings in LTextSource that need to be found
    public GameObject[] menuLabels; //list of gameobjects to contain labels

    private int startIndex;
    private int endIndex;
    private string substring;

    private BirdLevel birdLevel;

    public TextAsset localizationTextSourceFile;
    // Use this for initialization
    void Start() {
        englishMenuLabels = new string[menuLabels.Length];
        for (int i = 0; i < menuLabels.Length; i++) {        //loop labels the contain english text (not those that are blank). remember!! use * immediately before marker keyword
            string menuText = menuLabels[i].GetComponent<TextMesh>().text;
            if (menuText != "") {
                englishMenuLabels[i] = menuText;
            }

        }

        // A missing or empty saved language becomes "EN" before it is read back.
        if (PlayerPrefs.GetString("language") == "") {
            PlayerPrefs.SetString("language", "EN");
            PlayerPrefs.Save();
        }
        language = PlayerPrefs.GetString("language");
        foreach (GameObject button in buttons) {
            button.GetComponent<ChooseLanguageButton>().languageMenuScript = this;
        }



    }

    // Update is called once per frame
    void Update() {
        // This is deferred to the first frame so the other components have run their Start before
        // they are relocalized.
        if (initialization) {
            ChangeLanguage(language);
            initialization = false;
        }
    }

    /// <summary>
    /// The parameter shadows the field. this.language is assigned from it below, and
    /// ParseLocalization later reads the field, not any argument.
    /// </summary>
    public void ChangeLanguage(string language) {
        if (localizationAreaBox) {
            localizationAreaBox.SetActive(language != "EN");
        }

        if (localizationHelpButton) {
            localizationHelpButton.SetActive(language != "EN");
        }

        if (localizationTutorial) {
            localizationTutorial.gameObject.SetActive(language != "EN");
        }

        LocalizationBehaviour localizationBehaviour = Camera.main.GetComponent<LocalizationBehaviour>();

        this.language = language;
        PlayerPrefs.SetString("language", language);
        PlayerPrefs.Save();

        // Only in the title scene is the button whose language matches marked as pressed; all
        // other buttons are unpressed.
        if (menuBehaviour.sceneType == "title") {
            foreach (GameObject button in buttons) {
                button.GetComponent<ChooseLanguageButton>().pressed = button.GetComponent<ChooseLanguageButton>().language == language;
            }
        }

        // This file is loaded for every language, EN included, whereas LTextSourceFile is only
        // reloaded in the non-English branch.
        localizationTextSourceFile = Resources.Load("Localization/" + language + "/" + language) as TextAsset;
        if (language == "EN") {
            for (int i = 0; i < menuLabels.Length; i++) {
                // English restores the label texts captured in Start, at size 50.
                menuLabels[i].GetComponent<TextMesh>().fontSize = 50;
                menuLabels[i].GetComponent<TextMesh>().text = englishMenuLabels[i];
            }

            if (localizationBehaviour) {
                foreach (LocalizationItem item in localizationBehaviour.localizationItems) {
                    // In level scenes, the completed-level text is set back to its stored English
                    // version before its item is hidden.
                    if (menuBehaviour.sceneType == "level" && item.levelCompletedText) {
                        item.levelCompletedText.text = item.levelCompletedENText;
                    }
                    item.gameObject.SetActive(false);
                }
                localizationBehaviour.enabled = false;
            }

        } else {
            birdLevel = Camera.main.GetComponent<BirdLevel>();
            // The localization area's collider is enabled only in a level whose main progress is
            // at least 1. localizationAreaBox is dereferenced here without a check.
            if (birdLevel && birdLevel.gameObject.GetComponent<LevelMainProgress>().levelProgress >= 1) {
                localizationAreaBox.GetComponent<Collider2D>().enabled = true;
            }
            LTextSourceFile = Resources.Load("Localization/" + language + "/" + language) as TextAsset;
            for (int i = 0; i < menuMarkers.Length; i++) {
                // The line format matches LanguageAutoDetection.ParseLocalizationLine: the text
                // starts after the asterisk, the marker and one separator, and runs to the
                // newline. Example: marker "Play" found at index 100 gives text starting at index
                // 106.
                startIndex = LTextSourceFile.text.IndexOf("*" + menuMarkers[i]);
                endIndex = LTextSourceFile.text.IndexOf("\n", startIndex); //find end of line
                substring = LTextSourceFile.text.Substring(startIndex + menuMarkers[i].Length + 2, endIndex - (startIndex + menuMarkers[i].Length + 2));
                menuLabels[i].GetComponent<TextMesh>().text = substring.Replace("_", "\n");
                if (language == "RU" || language == "UA") {
                    menuLabels[i].GetComponent<TextMesh>().fontSize = 48; //if russian (size is differnt because text is longer)
                } else if (language == "ZHS" || language == "JP" || language == "KO") {
                    menuLabels[i].GetComponent<TextMesh>().fontSize = 65; //if chinese, japanese or korean (size is differnt because text is longer)
                } else {
                    menuLabels[i].GetComponent<TextMesh>().fontSize = 50;
                }
            }



            if (localizationBehaviour) {
                localizationBehaviour.enabled = true;
                foreach (LocalizationItem item in localizationBehaviour.localizationItems) {
                    item.gameObject.SetActive(true);
                    item.LoadLocalization(language);
                }
            }
        }

        // These five calls are made without null checks, unlike the optional objects handled at
        // the top of this method.
        hsTutorialLocalization.LoadLocalization(language);
        hsLocalizationBehaviour.LoadNewlanguage(language);
        localizationTutorial.LoadLocalization(language);

        newGameBox.LoadLocalization();
        quitGameBox.LoadLocalization();

        for (int i = 0; i < multiLocalizationScripts.Length; i++) {
            multiLocalizationScripts[i].LoadLocalization();
        }
    }

    /// <summary>
    /// Reads the entry "*key". A single-line entry runs to the end of its line. A multiline entry
    /// runs to the next "*endOfBlock" and is split into lines. An optional
    /// "[size*spacing*lineSpacing]" placed right after the key fills the out values.
    /// </summary>
    public List<string> ParseLocalization(TextAsset textSourceFile, string key, bool multiline, out float fontSize, out float characterSpacing, out float lineSpacing) {

        // These values are returned unchanged when the entry has no bracket.
        fontSize = -1;
        characterSpacing = -1;
        lineSpacing = -1;


        int startIndex = textSourceFile.text.IndexOf("*" + key);
        int endIndex = textSourceFile.text.IndexOf(multiline ? "*endOfBlock" : "\n", startIndex);
        // Looks for "[" only at the character right after the key, so the bracket must follow
        // the key right away.
        int openBracket = textSourceFile.text.IndexOf("[", startIndex + key.Length + 1, 1);

        string substring;

        if (openBracket != -1) {
            int closeBracket = textSourceFile.text.IndexOf("]", openBracket);
            // The two asterisks inside the brackets separate the three numbers; searching from the
            // bracket skips the key's own asterisk. Example: "*Title[40*0.5*1.2] Hello" gives 40,
            // 0.5 and 1.2, and the text starts two characters after "]".
            int asterisk1 = textSourceFile.text.IndexOf("*", openBracket);
            int asterisk2 = textSourceFile.text.IndexOf("*", asterisk1 + 1);

            // The file writes decimals with a dot on every device, so they are parsed with the
            // invariant culture.
            fontSize = float.Parse(textSourceFile.text.Substring(openBracket + 1, asterisk1 - openBracket - 1), CultureInfo.InvariantCulture);
            characterSpacing = float.Parse(textSourceFile.text.Substring(asterisk1 + 1, asterisk2 - asterisk1 - 1), CultureInfo.InvariantCulture);
            lineSpacing = float.Parse(textSourceFile.text.Substring(asterisk2 + 1, closeBracket - asterisk2 - 1), CultureInfo.InvariantCulture);
            // Single-line text skips "]" and one separator character. Block text skips only "]",
            // because the rest of the key line is dropped later with the first split piece.
            substring = textSourceFile.text.Substring(closeBracket + (multiline ? 1 : 2), endIndex - closeBracket - (multiline ? 1 : 2));

        } else {
            substring = textSourceFile.text.Substring(startIndex + key.Length + (multiline ? 1 : 2), endIndex - (startIndex + key.Length + (multiline ? 1 : 2)));
        }

        List<string> substrings;

        if (multiline) {
            substrings = new List<string>(substring.Split('\n'));
            // After the split, piece 0 is whatever followed the key on its line, and the last
            // piece is what precedes "*endOfBlock"; both are dropped. Example: "*Help", "A", "B",
            // "*endOfBlock" on separate lines splits into "", "A", "B", "" and returns A and B.
            substrings.RemoveAt(0);
            substrings.RemoveAt(substrings.Count - 1);
        } else {
            substrings = new List<string> {
                    substring
                };
        }

        for (int i = 0; i < substrings.Count; i++) {
            // Escape sequences written literally in the file become a real tab and a no-break
            // space. Underscores become line breaks, so localized text cannot hold a literal
            // underscore.
            substrings[i] = substrings[i].Replace("\\t", "\t");
            substrings[i] = substrings[i].Replace("\\U000000A0", "\u00A0"); //remove line breaks for non-breaking spaces (for UA language);
            substrings[i] = substrings[i].Replace("_", "\n");

            // This reads the component's language field, so the font tag follows the last language
            // passed to ChangeLanguage.
            if (language == "ZHS" || language == "JP") {
                substrings[i] = substrings[i].Insert(0, "<font=\"Hiragino\">");
            }
            if (language == "KO") {
                substrings[i] = substrings[i].Insert(0, "<font=\"Gothic\">");
            }
        }

        return substrings;
    }
}
