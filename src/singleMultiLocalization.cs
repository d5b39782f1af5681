using UnityEngine;
using TMPro;

/// <summary>
/// One text whose key is a single line or a multiline block (up to "*endOfBlock"); LoadLocalization
/// fills it for languageMenu's current language, English included.
/// </summary>
public class singleMultiLocalization : MonoBehaviour
{
    public LanguageMenu languageMenu;
    public TextMeshPro textScript;
    public string textKey;
    public bool multiline;

    float fontSize;
    float characterSpacing;
    float lineSpacing;

    public void LoadLocalization()
    {
        textScript.text = string.Join("\n", languageMenu.ParseLocalization(
            languageMenu.localizationTextSourceFile,
            textKey,
            multiline,
            out fontSize,
            out characterSpacing,
            out lineSpacing
        ));
        textScript.fontSize = fontSize;
        textScript.characterSpacing = characterSpacing;
        textScript.lineSpacing = lineSpacing;
    }
}
