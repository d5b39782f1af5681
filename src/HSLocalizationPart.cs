/*
 * Fades the translated text of hidden story words on one page. Each item pairs a TextMeshPro with
 * the HiddenStoryLevelWord it translates, and only items whose word is found are shown, starting
 * transparent. While hsIsOpen is set, Update fades the shown items toward full alpha when isActive
 * is set and toward zero otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HSLocalizationPart : MonoBehaviour
{
    public float textInSpeed = 0.8f;
    public float textVelocity = 0.1f;
    public float textOutSpeed = 0.2f;
    public HSLocalizationPartItem[] parts;

    [HideInInspector]
    public bool hsIsOpen;

    public bool isActive;
    bool isActivePrev;
    Color color;

    public bool mouseIsUp;

    void Start ()
    {
        // Every item with text is first deactivated, then found ones are reactivated at alpha 0.
        // wordScript must be set on every item, because found is read even when part is null.
        for (int i = 0; i < parts.Length; i++)
        {
            if(parts[i].part)
            {
                parts[i].part.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].wordScript.found && parts[i].part)
            {
                color = parts[i].part.color;
                color.a = 0.0f;
                parts[i].part.color = color;
                parts[i].part.gameObject.SetActive(true);
            }
            else if(parts[i].part)
            {
                parts[i].part.gameObject.SetActive(false);
            }
        }
    }

    void Update ()
    {
        // While the story is closed nothing is updated, so the texts keep their last alpha and
        // visibility.
        if (!hsIsOpen)
        {
            return;
        }

        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].wordScript.found && parts[i].part)
            {
                parts[i].part.gameObject.SetActive(true);
                fadeText(parts[i].part, isActive ? 1.0f : 0.0f);
            }
            else if(parts[i].part)
            {
                parts[i].part.gameObject.SetActive(false);
            }
        }

        isActivePrev = isActive;
    }

    void fadeText(TextMeshPro item, float newAlpha)
    {
        color = item.color;

        if (newAlpha != color.a)
        {
            float direction = Mathf.Sign(newAlpha - color.a);
            // The rate per second is 1 / (speed - textVelocity). Example: fading in with 0.8 and
            // 0.1 adds about 1.43 per second, so a full fade takes 0.7 s. Fading out after release
            // with 0.2 and 0.1 takes 0.1 s.
            color.a += direction * Time.deltaTime / ((mouseIsUp ? textOutSpeed : textInSpeed) - textVelocity);
            // Clamping keeps alpha within 0..1 and lets it land exactly on the target, which stops
            // further changes.
            color.a = Mathf.Clamp01(color.a);

            item.color = color;
        }
    }
}

/// <summary>
/// Serializable, so the parts array can be filled in from the Inspector.
/// </summary>
[System.Serializable]
public class HSLocalizationPartItem
{
    public TextMeshPro part;
    public string wordName;
    public HiddenStoryLevelWord wordScript;

    public HSLocalizationPartItem(TextMeshPro item_part, string item_wordName, HiddenStoryLevelWord item_wordScript)
    {
        part = item_part;
        wordName = item_wordName;
        wordScript = item_wordScript;
    }

    public HSLocalizationPartItem()
    {
    }
}
