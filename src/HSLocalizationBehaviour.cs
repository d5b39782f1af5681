/*
 * Manages per-page localization overlays for the hidden story. LoadNewlanguage destroys the
 * current overlays and, for any language other than "EN", loads one prefab per page container from
 * Resources and parents it under that container. It also links each overlay part to the hidden
 * story word of the same name on that page's button. Each frame, Update copies isActive, mouseIsUp
 * and the story's open state into every loaded part. HideParts sets the parts of found words
 * transparent but active and hides the rest. Start must run before LoadNewlanguage, because it
 * sizes the arrays from the camera controller's page containers and buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HSLocalizationBehaviour : MonoBehaviour
{
    public LanguageMenu languageMenu;
    public MenuBehaviour menuBehaviourScript;
    public HSCameraController hsCameraController;
    HiddenStoryBehaviour hiddenStoryBehaviourScript;

    bool initialization = true;
    string language = "EN";
    public bool isActive;
    bool isActivePrev;

    public GameObject[] hsLocalizationParts;
    public HSLocalizationPart[] hsLocalizationPartsScripts;
    public HSPageButton[] pageButtonScripts;

    public bool mouseIsUp;

    void Start ()
    {
        hiddenStoryBehaviourScript = GetComponent<HiddenStoryBehaviour>();
        // The arrays are sized to the page count; a slot stays null while its page has no overlay.
        hsLocalizationParts = new GameObject[hsCameraController.pageContainers.Length];
        hsLocalizationPartsScripts = new HSLocalizationPart[hsLocalizationParts.Length];

        pageButtonScripts = new HSPageButton[hsCameraController.buttons.Length];
    }

    void Update ()
    {
        // State is passed on only while a non-English language is loaded, because English has no
        // parts; hsIsOpen follows the story, so the parts stay still once it is closed.
        if (language != "EN")
        {
            for (int i = 0; i < hsLocalizationPartsScripts.Length; i++)
            {
                if (hsLocalizationPartsScripts[i])
                {
                    hsLocalizationPartsScripts[i].isActive = isActive;
                    hsLocalizationPartsScripts[i].mouseIsUp = mouseIsUp;
                    hsLocalizationPartsScripts[i].hsIsOpen = hiddenStoryBehaviourScript.isOpen;
                }
            }
        }

        isActivePrev = isActive;
    }

    public void LoadNewlanguage(string language)
    {
        this.language = language;

        // Nulling both slots makes Update and HideParts skip that page until a new overlay is
        // loaded.
        for (int i = 0; i < hsLocalizationParts.Length; i++)
        {
            if (hsLocalizationParts[i])
            {
                Destroy(hsLocalizationParts[i]);
                hsLocalizationParts[i] = null;
                hsLocalizationPartsScripts[i] = null;
            }
        }

        // For "EN" no overlays are loaded, so every slot stays empty.
        if(language == "EN")
            return;
            
        // Starts at 1, so page 0 never gets an overlay.
        for (int i = 1; i < hsLocalizationParts.Length; i++)
        {
            // Resource path example: language "DE" and container "Page2" give
            // Localization/DE/HSLocalization_Page2_DE.
            hsLocalizationParts[i] = Instantiate(Resources.Load("Localization/" + language + "/HSLocalization_" + hsCameraController.pageContainers[i].name + "_" + language), hsCameraController.pageContainers[i].transform) as GameObject;

            hsLocalizationPartsScripts[i] = hsLocalizationParts[i].GetComponent<HSLocalizationPart>();
            pageButtonScripts[i] = hsCameraController.buttons[i].GetComponent<HSPageButton>();

            // Matching is by name: each part's wordName is compared with the name of every hidden
            // story object on that page's button, and if several match, the last one wins.
            for(int j = 0; j < hsLocalizationPartsScripts[i].parts.Length; j++)
            {
                foreach(GameObject hsObject in pageButtonScripts[i].hiddenStoryParts)
                {
                    if(hsLocalizationPartsScripts[i].parts[j].wordName == hsObject.name)
                    {
                        hsLocalizationPartsScripts[i].parts[j].wordScript = hsObject.GetComponent<HiddenStoryLevelWord>();
                    }
                }
            }
        }
    }

    public void HideParts()
    {
        Color textColor;

        foreach(HSLocalizationPart hsPartScript in hsLocalizationPartsScripts)
        {
            if(hsPartScript)
            {
                for(int i = 0; i < hsPartScript.parts.Length; i++)
                {
                    // A found word keeps its part active but at alpha 0, so the part can fade it
                    // in later; an item with no text object is skipped.
                    if(hsPartScript.parts[i].wordScript.found && hsPartScript.parts[i].part)
                    {
                        textColor = hsPartScript.parts[i].part.color;
                        textColor.a = 0.0f;
                        hsPartScript.parts[i].part.color = textColor;
                        hsPartScript.parts[i].part.gameObject.SetActive(true);
                    }
                    else if(hsPartScript.parts[i].part)
                    {
                        hsPartScript.parts[i].part.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
