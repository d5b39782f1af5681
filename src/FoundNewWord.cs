/*
 * Shows a hidden story word on the map once it has been found, and lets the player find it by
 * tapping it. Start looks up the hidden story objects by name and reads the saved found state.
 * Each frame, Update copies isFound from the matching HiddenStoryPart into the fader, the animator
 * and the collider. Tapping an unfound word fades in the hidden story, marks the word found in
 * both places, saves that state and shows the back button 1.8 seconds later.
 */
using UnityEngine;

public class FoundNewWord : MonoBehaviour
{
    private FadeAndColliderSwitch[] faders;
    private FadeAndColliderSwitch backFader;
    private FadeAndColliderSwitch textFader;

    public bool found;
    private bool foundPrevState;

    public string hiddenStoryPart;
    public string hiddenStoryWordName;
    public Collider2D wordCollider;

    public GameObject hiddenStoryWord;
    public GameObject hiddenStory;
    public GameObject menuOpenButton;
    public GameObject menuController;

    void Start()
    {
        hiddenStory = GameObject.Find("HiddenStory");
        hiddenStoryWord = GameObject.Find("HiddenStory/Parts/" + hiddenStoryPart + "/" + hiddenStoryWordName);
        menuOpenButton = GameObject.Find("MenuController/OpenButton");
        menuController = GameObject.Find("MenuController");

        if (hiddenStoryWord) { found = (PlayerPrefs.GetInt(hiddenStoryWord.name + "FoundState") > 0); }
        if (hiddenStory)
        {
            faders = hiddenStory.GetComponents<FadeAndColliderSwitch>();
        }
    }

    void Update()
    {
        if (hiddenStoryWord) { found = hiddenStoryWord.GetComponent<HiddenStoryPart>().isFound; }

        GetComponent<FadeAndColliderSwitch>().isActive = found;
        GetComponent<Animator>().enabled = found;
        wordCollider.enabled = !found;
    }
    private void OnMouseDown()
    {
        if (!found)
        {
            menuController.GetComponent<MenuBehaviour>().SwitchAllColliders(false);
            // Starts at 1: the first fader on HiddenStory stays inactive here, and showBackButton
            // only changes its speed.
            for (int i = 1; i < faders.Length; i++)
            {
                faders[i].isActive = true;
            }
            Invoke("showBackButton", 1.8f);
            found = hiddenStoryWord.GetComponent<HiddenStoryPart>().isFound = true;
            PlayerPrefs.SetInt(hiddenStoryWordName + "FoundState", 1);
            PlayerPrefs.Save();
            menuOpenButton.GetComponent<FadeAndColliderSwitch>().isActive = false;
        }
    }
    private void showBackButton()
    {
        faders[0].speed = 1.2f;
        hiddenStory.GetComponent<HiddenStoryBehaviour>().showBackButton(true);
    }
}
