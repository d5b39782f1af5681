/*
 * Fills five tutorial texts from the file Resources/Localization/<lang>/<lang>. Each entry is a
 * line starting with "*key", optionally followed by "[size*spacing*third]" and then the text up to
 * the end of the line, where "_" marks a line break. For the found text, the third number sets the
 * width of the found rectangle and its border instead of the line spacing. Chinese, Japanese and
 * Korean get a font tag and geometry-centred alignment.
 */
using System.Globalization;
using UnityEngine;
using TMPro;

public class HSTutorialLocalization : MonoBehaviour {
    string language;

    public GameObject foundRectangle;
    public SpriteRenderer foundBorderSR;
    public TextMeshPro youText;
    public string youTextKey;
    public TextMeshPro foundText;
    public string foundTextKey;
    public TextMeshPro firstText;
    public string firstTextKey;
    public TextMeshPro tapText;
    public string tapTextKey;
    public TextMeshPro openText;
    public string openTextKey;

    public TextAsset LTextSourceFile;
    public HSLocalizationBehaviour hsLocalizationBehaviour;

    void Start() {
        // GetString returns "" for a missing key, so with no saved language English is loaded.
        if (PlayerPrefs.GetString("language") == "") {
            LoadLocalization("EN");
        } else {
            LoadLocalization(PlayerPrefs.GetString("language"));
        }
    }

    public void LoadLocalization(string language) {
        this.language = language;
        LTextSourceFile = Resources.Load("Localization/" + language + "/" + language) as TextAsset;
        ParseLocalizationLine(youTextKey, youText);
        ParseLocalizationLine(foundTextKey, foundText);
        ParseLocalizationLine(firstTextKey, firstText);
        ParseLocalizationLine(tapTextKey, tapText);
        ParseLocalizationLine(openTextKey, openText);
    }

    void ParseLocalizationLine(string key, TextMeshPro tmProText) {
        string value;

        int keyStartIndex = LTextSourceFile.text.IndexOf("*" + key);
        // The key's line must end with "\n", which marks where its text stops.
        int keyEndIndex = LTextSourceFile.text.IndexOf("\n", keyStartIndex);
        // A "[" counts only on the key's own line, so a later line's block is not picked up for a
        // key that has no parameters.
        int nextKeyParamsStartIndex = LTextSourceFile.text.IndexOf("[", keyStartIndex + key.Length);
        // Only a "[" before the line ends counts as a parameter block.
        if (nextKeyParamsStartIndex != -1 && nextKeyParamsStartIndex < keyEndIndex) {
            int nextKeyParamsEndIndex = LTextSourceFile.text.IndexOf("]", nextKeyParamsStartIndex);
            // The two "*" inside the brackets split it into three numbers.
            int positionalParamArrow1Index = LTextSourceFile.text.IndexOf("*", nextKeyParamsStartIndex);
            int positionalParamArrow2Index = LTextSourceFile.text.IndexOf("*", positionalParamArrow1Index + 1);

            // The files use dot decimals whatever the device's locale, so the numbers parse invariantly.
            float paramFontSize = float.Parse(LTextSourceFile.text.Substring(nextKeyParamsStartIndex + 1, positionalParamArrow1Index - nextKeyParamsStartIndex - 1), CultureInfo.InvariantCulture);
            float paramCharSpacing = float.Parse(LTextSourceFile.text.Substring(positionalParamArrow1Index + 1, positionalParamArrow2Index - positionalParamArrow1Index - 1), CultureInfo.InvariantCulture);
            float paramLineSpacing = float.Parse(LTextSourceFile.text.Substring(positionalParamArrow2Index + 1, nextKeyParamsEndIndex - positionalParamArrow2Index - 1), CultureInfo.InvariantCulture);

            tmProText.fontSize = paramFontSize;
            tmProText.characterSpacing = paramCharSpacing;
            if (key != foundTextKey) {
                tmProText.lineSpacing = paramLineSpacing;
            } else {
                foundRectangle.transform.localScale = new Vector3(paramLineSpacing, foundRectangle.transform.localScale.y, foundRectangle.transform.localScale.z);
                foundBorderSR.size = new Vector2(paramLineSpacing, foundBorderSR.size.y);
            }
            // Text starts two characters after "]", skipping it and one separator: "*tap[40*0*1.2]
            // Tap here" gives size 40, spacing 0, 1.2, and the text "Tap here".
            value = LTextSourceFile.text.Substring(nextKeyParamsEndIndex + 2, keyEndIndex - nextKeyParamsEndIndex - 2);
        } else {
            // Text starts key.Length + 2 after the "*", skipping the asterisk, the key and one
            // separator: "*tap Tap here" gives "Tap here".
            value = LTextSourceFile.text.Substring(keyStartIndex + (key.Length + 2), keyEndIndex - (keyStartIndex + (key.Length + 2)));
        }

        tmProText.text = value.Replace("_", "\n");
        // The font tag is inserted after the "_" replacement, so it applies to the whole text.
        if (language == "ZHS" || language == "JP") {
            tmProText.text = tmProText.text.Insert(0, "<font=\"Hiragino\">");
        }
        if (language == "KO") {
            tmProText.text = tmProText.text.Insert(0, "<font=\"Gothic\">");
        }
        if (language == "ZHS" || language == "JP" || language == "KO") {
            tmProText.alignment = TextAlignmentOptions.CenterGeoAligned;
        } else {
            tmProText.alignment = TextAlignmentOptions.Center;
        }
    }

    /// <summary>
    /// A tap hides the localization parts when that behaviour is assigned.
    /// </summary>
    void OnMouseDown() {
        if (hsLocalizationBehaviour) {
            hsLocalizationBehaviour.HideParts();
        }
    }
}
