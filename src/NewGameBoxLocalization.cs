/*
 * Fills each TextMeshPro in textScripts with the localized string for the key at the same index,
 * and applies the font size and spacing that ParseLocalization returns for it.
 */
using UnityEngine;
using TMPro;

public class NewGameBoxLocalization : MonoBehaviour
{
    public LanguageMenu languageMenu;
    public TextMeshPro[]    textScripts;
    public string[] textKeys;
    public string[] textENlabels;

    // прочие атрибуты
    float fontSize;
    float characterSpacing;
    float lineSpacing;

    void Start()
    {

    }

    public void LoadLocalization()
    {
        // textKeys must be at least as long as textScripts, and only the first returned string is
        // used.
        for(int i = 0; i < textScripts.Length; i++)
        {
            textScripts[i].text = languageMenu.ParseLocalization(
                languageMenu.localizationTextSourceFile,
                textKeys[i],
                false,
                out fontSize,
                out characterSpacing,
                out lineSpacing
            )[0];
            textScripts[i].fontSize = fontSize;
            textScripts[i].characterSpacing = characterSpacing;
            textScripts[i].lineSpacing = lineSpacing;
        }
    }
    
}
