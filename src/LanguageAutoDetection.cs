/*
 * Picks the start-screen language and shows either the title box or a language-choice box. Start
 * maps the device language to a code and checks the "<code>Detected" flag. English is saved at
 * once and shows the title; any other code loads its localization file, fills the choice texts and
 * shows the choice box. When a choice is made, loadTitlePart starts the fade and sets loadTitle,
 * and Update swaps the choice box for the title once the fade square is fully opaque. On later
 * launches the saved language is reloaded and passed to LanguageMenu.
 */
using UnityEngine;

public class LanguageAutoDetection : MonoBehaviour {
    public string language; //string that determines language (EN, RU, etc...)
    TextAsset LTextSourceFile; //suite of strings to be read for menu language

    public GameObject titleBox;
    public GameObject languageChoiceBox;
    public GameObject languageMenuBox;

    public LanguageMenu languageMenu;

    public TextMesh choiceText;
    public TextMesh languageButtonLabel;

    public TextMesh soundText;
    public TMPro.TextMeshPro soundTextTMPro;
    public TextMesh tapText;
    public TMPro.TextMeshPro tapTextTMPro;

    public StartChooseLanguageButton[] buttons;

    private bool detected;
    private bool loadTitle;

    private levelFadeIn levelFadeInScript;

    Renderer fadeSquareRenderer;

    float fontSize;
    float characterSpacing;
    float lineSpacing;

    private string choiceTextKey = "StartLanguageChoice";
    private string languageButtonLabelKey = "StartLanguageButton";
    private string soundTextKey = "StartSound";
    private string tapTextKey = "TapToContinue";

    private bool initialization = true;


    void Start() {
        titleBox.SetActive(false);
        languageChoiceBox.SetActive(false);

        levelFadeInScript = Camera.main.GetComponent<levelFadeIn>();
        if (levelFadeInScript) {
            fadeSquareRenderer = levelFadeInScript.fadeSquare.GetComponent<Renderer>();
        }


        // The flag is keyed by the current system language, so switching the device to a language
        // not yet detected brings the choice box back. For example, a German system reads
        // "DEDetected".
        detected = PlayerPrefs.GetInt(getSystemLanguage() + "Detected") == 1;

        if (!detected) {
            language = getSystemLanguage();

            // English needs no localization file, so it is stored directly and marked as detected.
            if (language == "EN") {
                PlayerPrefs.SetInt("ENDetected", 1);
                PlayerPrefs.SetString("language", language);
                PlayerPrefs.Save();
                titleBox.SetActive(true);

            } else {
                LTextSourceFile = Resources.Load("Localization/" + language + "/" + language) as TextAsset;
                setChoiceLines();
                languageChoiceBox.SetActive(true);
            }

        } else {
            // This uses the stored language, not the system one. Only a non-English language needs
            // its file loaded, its title lines set and the menu relocalized.
            language = PlayerPrefs.GetString("language");
            if (language != "EN") {
                LTextSourceFile = Resources.Load("Localization/" + language + "/" + language) as TextAsset;
                setTitleLines();
                languageMenu.ChangeLanguage(PlayerPrefs.GetString("language"));
            }

            titleBox.SetActive(true);

        }
    }
    void Update() {
        // This runs in the first Update rather than in Start, so turning the fade off happens
        // after every Start call has run.
        if (initialization) {
            levelFadeInScript.isActive = false;
            initialization = false;
        }

        // The boxes are swapped only while the screen is fully covered (alpha exactly 1), so the
        // change is hidden; the fade is then turned off.
        if (loadTitle && fadeSquareRenderer.material.color.a == 1) {
            languageChoiceBox.SetActive(false);
            titleBox.SetActive(true);
            levelFadeInScript.isActive = false;
            loadTitle = false;
        }

    }



    /// <summary>
    /// Marks the passed code as detected, but saves the language field (set in Start from the
    /// system language) rather than the argument as the stored language.
    /// </summary>
    public void loadTitlePart(string detectedLanguage) {
        levelFadeInScript.isActive = true;
        PlayerPrefs.SetInt(detectedLanguage + "Detected", 1);
        PlayerPrefs.SetString("language", language);
        PlayerPrefs.Save();

        loadTitle = true;

    }

    public void setChoiceLines() {
        choiceText.text = ParseLocalizationLine(choiceTextKey);
        languageButtonLabel.text = ParseLocalizationLine(languageButtonLabelKey);
    }

    public void setTitleLines() {
        setAndParseLine(soundTextTMPro, soundTextKey);
        setAndParseLine(tapTextTMPro, tapTextKey);
    }

    /// <summary>
    /// Finds "*key", skips the asterisk, the key and one separator character, and returns the rest
    /// of that line with underscores turned into line breaks. Example: for "*TapToContinue Tap"
    /// followed by a newline, the text starts at startIndex + 13 + 2 and the method returns "Tap".
    /// </summary>
    private string ParseLocalizationLine(string key) {
        int startIndex = LTextSourceFile.text.IndexOf("*" + key);
        int endIndex = LTextSourceFile.text.IndexOf("\n", startIndex);
        string substring = LTextSourceFile.text.Substring(startIndex + key.Length + 2, endIndex - (startIndex + key.Length + 2));

        return substring.Replace("_", "\n");
    }

    /// <summary>
    /// Resets the shared size fields, then takes the first line from LanguageMenu.ParseLocalization
    /// together with its font size and spacings. Those values come back as -1 when the entry has no
    /// bracketed values, and they are copied to the text as returned.
    /// </summary>
    private void setAndParseLine(TMPro.TextMeshPro textItem, string key) {
        fontSize = 0;
        characterSpacing = 0;
        lineSpacing = 0;

        textItem.text = languageMenu.ParseLocalization(LTextSourceFile, key, false, out fontSize, out characterSpacing, out lineSpacing)[0];
        textItem.fontSize = fontSize;
        textItem.characterSpacing = characterSpacing;
        textItem.lineSpacing = lineSpacing;
        // ZHS, JP and KO text gets a rich-text font tag prepended, so TextMeshPro renders it with
        // the named font asset.
        if (language == "ZHS" || language == "JP") {
            textItem.text = textItem.text.Insert(0, "<font=\"Hiragino\">");
        }

        if (language == "KO") {
            textItem.text = textItem.text.Insert(0, "<font=\"Gothic\">");
        }
    }


    /// <summary>
    /// Unlisted system languages fall back to "EN", and both Chinese values map to "ZHS". Each code
    /// is also the folder and file name under Resources/Localization.
    /// </summary>
    public string getSystemLanguage() {
        switch (Application.systemLanguage) {
            case SystemLanguage.English:
                return "EN";
            case SystemLanguage.ChineseSimplified:
                return "ZHS";
            case SystemLanguage.Chinese:
                return "ZHS";
            case SystemLanguage.Japanese:
                return "JP";
            case SystemLanguage.Korean:
                return "KO";
            case SystemLanguage.German:
                return "DE";
            case SystemLanguage.French:
                return "FR";
            case SystemLanguage.Spanish:
                return "ES";
            case SystemLanguage.Portuguese:
                return "PT";
            case SystemLanguage.Russian:
                return "RU";
            case SystemLanguage.Ukrainian:
                return "UA";
            default:
                return "EN";
        }
    }

}
