/*
 * Closes the hidden story panel and restores the map menu, then refreshes the page completion and
 * unread word counts. OnMouseDown, which Escape also triggers while the collider is enabled, fades
 * the panel out and sets two pending flags. Update waits until the reference AlphaControl is fully
 * transparent, then hides the page containers and moves the page camera to the current map's page.
 * RefreshUnreadCounterAndSave builds a seven-character completeness string with one '0' or '1' per
 * page and compares it with the saved one to start the portal completion or rotation clip. It then
 * saves and reports the unread word count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class HiddenStoryBackButton : MonoBehaviour
{
    public float fadeSpeed = 0.35f;
    public GameObject hiddenStory;
    public GameObject menuController;
    public GameObject hiddenStoryButton;
    private FadeAndColliderSwitch[] faders;

    public GameObject hsVisibilityRef;
    [HideInInspector]
    public AlphaControl hsVisibilityRef_AC;
    public GameObject[] pageButtons;
    /// <summary>
    /// Set by OnMouseDown. It is cleared once the page camera has moved to the current map's page,
    /// or at once when the close came from the bonus map button.
    /// </summary>
    private bool setPageToCurrentMap;
    /// <summary>
    /// Set by OnMouseDown so that the page containers are hidden only after the panel has faded
    /// out.
    /// </summary>
    private bool hidePagesContainers;

    private HiddenStoryBehaviour hiddenStoryScript;

    [HideInInspector]
    public bool checkPagesСompleteness;
    [HideInInspector]
    public string newHSPagesСompleteness;
    public HSBonusPageButton hsBonusPageButton;
    public GameObject bonusMapButton;
    /// <summary>
    /// When true, OnMouseDown skips its sound and haptic feedback and Update leaves the page camera
    /// where it is; Update then clears the flag.
    /// </summary>
    public bool callFromBonusMapButton;

    private MenuBehaviour menuBehaviour;
    new private Collider2D collider;

    void Start()
    {
        collider = GetComponent<Collider2D>();
        menuBehaviour = FindObjectOfType<MenuBehaviour>();

        faders = hiddenStory.GetComponents<FadeAndColliderSwitch>();
        hsVisibilityRef_AC = hsVisibilityRef.GetComponent<AlphaControl>();
        hiddenStoryScript = hiddenStory.GetComponent<HiddenStoryBehaviour>();

        // The default holds seven '0' characters, one per page, marking every page as not
        // completed.
        if (!PlayerPrefs.HasKey("HSPagesСompleteness"))
        {
            PlayerPrefs.SetString("HSPagesСompleteness", "0000000");
            PlayerPrefs.Save();
        }
    }

    void Update()
    {
        // All work below waits until the reference alpha is exactly 0.
        if (hsVisibilityRef_AC.renderAlpha == 0.0f)
        {
            if (hidePagesContainers)
            {
                hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.HidePagesContainers();
                hidePagesContainers = false;
                hiddenStory.GetComponent<HiddenStoryBehaviour>().moveOut(true);
                hiddenStory.GetComponent<HiddenStoryBehaviour>().isOpen = false;
            }
            if (setPageToCurrentMap && !callFromBonusMapButton)
            {
                // On the LastBird scene the camera goes to page 1 whatever currentMap holds, and
                // clearing the flag skips the map lookup below.
                if (SceneManager.GetActiveScene().name == "LastBird")
                {
                    hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.InstantMove(1);
                    setPageToCurrentMap = false;
                }
            }
            // Moves only when the saved currentMap differs from the key of the page nearest the
            // camera. If no key matches, the flag stays set and the lookup repeats every frame.
            if (setPageToCurrentMap && !callFromBonusMapButton && PlayerPrefs.GetString("currentMap") !=
                hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.mapKeys[hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.nearestPointIndex])
            {
                for (int i = 0; i < hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.mapKeys.Length; i++)
                {
                    // StairsMap always goes to page 3; this check does not depend on i, so it
                    // decides on the loop's first pass.
                    if (PlayerPrefs.GetString("currentMap") == "StairsMap")
                    {
                        hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.InstantMove(3);
                        setPageToCurrentMap = false;
                        break;
                    }
                    if (PlayerPrefs.GetString("currentMap") == hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.mapKeys[i])
                    {
                        hiddenStory.GetComponent<HiddenStoryBehaviour>().hsCameraController.InstantMove(i);
                        setPageToCurrentMap = false;
                        break;
                    }
                }
            }
            // A close from the bonus map button clears both flags without moving the camera.
            if (setPageToCurrentMap && callFromBonusMapButton)
            { setPageToCurrentMap = false; callFromBonusMapButton = false; }
        }
    }
    private void LateUpdate()
    {
        // Escape acts as a tap only while the collider is enabled; because this runs in
        // LateUpdate, it comes after every Update of the frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (collider.enabled)
            {
                OnMouseDown();
            }
        }
    }
    public void OnMouseDown()
    {
        if(!callFromBonusMapButton) { menuBehaviour.SoundHapticFeedback("ImpactLight"); }
        setPageToCurrentMap = true;
        menuBehaviour.SwitchAllColliders(true);
        menuBehaviour.SwitchCollidersMask(false);

        // Every fader gets the close speed before any of them is deactivated.
        for (int i = 0; i < faders.Length; i++)
        {
            faders[i].speed = fadeSpeed;
        }
        for (int i = 0; i < faders.Length; i++)
        {
            faders[i].isActive = false;
        }
        hiddenStory.GetComponent<HiddenStoryBehaviour>().backCircle.GetComponent<Animator>().enabled = false;

        // On FirstBird, the menu open button comes back only once BirdCompleted is above 0.
        if (SceneManager.GetActiveScene().name != "FirstBird" || PlayerPrefs.GetInt("BirdCompleted") > 0)
        {
            menuBehaviour.openButton.GetComponent<FadeAndColliderSwitch>().isActive = true;
            menuBehaviour.closeButton.GetComponent<Collider2D>().enabled = false;
        }
        for (int i = 0; i < menuBehaviour.fadeObjects.Length; i++)
        {
            if (menuBehaviour.fadeObjects[i].GetComponent<Collider2D>())
            {
                menuBehaviour.fadeObjects[i].GetComponent<Collider2D>().enabled = false;
            }
        }
        hiddenStoryButton.GetComponent<FadeAndColliderSwitch>().isActive = true;
        RefreshUnreadCounterAndSave();

        // Update picks this up once the fade has reached zero alpha.
        hidePagesContainers = true;
    }
    public void RefreshUnreadCounterAndSave()
    {
        // buttons[0] is the portal, so the pages are the buttons from index 1 onward.
        GameObject[] buttons = hiddenStoryScript.hsCameraController.buttons;
        string[] pageNames = new string[buttons.Length];
        int[] foundCounters = new int[buttons.Length];
        int[] notFoundCounters = new int[buttons.Length];
        int[] unreadCounters = new int[buttons.Length];
        int completions = 0;
        hiddenStoryScript.unreadCounter = 0;
        newHSPagesСompleteness = "";

        //first element is portal
        for (int i = 1; i < buttons.Length; i++)
        {
            HSPageButton currentButton = buttons[i].GetComponent<HSPageButton>();
            currentButton.refreshWordsCounter();
            currentButton.pageChacked = false;
            if (currentButton.pageCompleted) 
            {
                completions++;
                // Inserting at i - 1 appends, because the string holds exactly i - 1 characters at
                // that point: pages complete, open and complete give "101".
                newHSPagesСompleteness = newHSPagesСompleteness.Insert(i - 1, "1");
            }
            else { newHSPagesСompleteness = newHSPagesСompleteness.Insert(i - 1, "0"); }
            // The total starts again from zero on every call and sums each page's unread count.
            hiddenStoryScript.unreadCounter += currentButton.unreadCounter;
            pageNames[i] = currentButton.name;
            foundCounters[i] = currentButton.foundCounter;
            notFoundCounters[i] = currentButton.notFoundCounter;
            unreadCounters[i] = currentButton.unreadCounter;
        }

        // Runs only when a check was requested and fewer than 7 pages were completed before. It
        // first resets the portal parts to their incomplete state.
        if (checkPagesСompleteness && hiddenStoryScript.pagesCompleted != 7)
        {
            hiddenStoryScript.hsPortalParts.disablePortalParts(false);
            hiddenStoryScript.hsPortalParts.partsCollider = true;
            hiddenStoryScript.hsPortalParts.gateCollider = false;
            hiddenStoryScript.hsPortalParts.hsBonusPageButton.moveIcons(false);
            // New completions since the last recorded count start the completion clip named after
            // the next count: with pagesCompleted at 2, the clip is "3" plus completeClipSuffix.
            if (hiddenStoryScript.pagesCompleted < completions)
            {
                if (completions == 7) 
                { 
                    hiddenStoryScript.hsPortalParts.partsCollider = false; 
                }
                hiddenStoryScript.hsPortalParts.prevPageCompletions = hiddenStoryScript.pagesCompleted;
                hiddenStoryScript.hsPortalParts.pagesNewCompletionsCount = completions - hiddenStoryScript.pagesCompleted;
                int nextClipNumber = hiddenStoryScript.pagesCompleted + 1;
                string oldCompleteness = PlayerPrefs.GetString("HSPagesСompleteness");
                hiddenStoryScript.hsPortalParts.pagesNewCompletionsCount = 0;
                hiddenStoryScript.hsPortalParts.pagesNewCompletionsIndex.Clear();
                // Both strings need at least 7 characters. A page is recorded when its character
                // changed to '1': old "1000000" and new "1010000" add index 2.
                for (int k = 0; k < 7; k++)
                {
                    if (oldCompleteness.Substring(k, 1) != newHSPagesСompleteness.Substring(k, 1))
                    {
                        if (newHSPagesСompleteness.Substring(k, 1) == "1") 
                        {
                            hiddenStoryScript.hsPortalParts.pagesNewCompletionsIndex.Add(k);
                        }
                    }
                }
                hiddenStoryScript.hsPortalParts.playbackController.clipName = nextClipNumber + hiddenStoryScript.hsPortalParts.completeClipSuffix;
                hiddenStoryScript.hsPortalParts.playbackController.oneFramePlayback = true;
                hiddenStoryScript.hsPortalParts.playbackController.animationProgress = 0;
                hsBonusPageButton.pagesCompletedCounter = completions;
                hsBonusPageButton.pageChacked = false;
                print("complete");
            }
            else if (hsBonusPageButton.pageChacked)
            {
                // Without new completions, a viewed bonus page replays the rotation clip for the
                // current completed count.
                print("rotate");
                hiddenStoryScript.hsPortalParts.clipName = hiddenStoryScript.pagesCompleted
                + hiddenStoryScript.hsPortalParts.rotationClipSuffix;
                hiddenStoryScript.hsPortalParts.playbackController.playPart(0, 1, false, true, 0, hiddenStoryScript.hsPortalParts.clipName);
            }
            // Cleared so that the portal logic runs once per request.
            checkPagesСompleteness = false;
        }
        // With all 7 pages complete and the bonus page viewed, the portal parts give way to the
        // gate, unless the clip is already "7_completed".
        if (hiddenStoryScript.pagesCompleted == 7 && hiddenStoryScript.hsPortalParts.playbackController.clipName != "7_completed" && 
            hsBonusPageButton.pageChacked)
        {
            hiddenStoryScript.hsPortalParts.disablePortalParts(true);
            hiddenStoryScript.hsPortalParts.partsCollider = false;
            hiddenStoryScript.hsPortalParts.gateCollider = true;
            hiddenStoryScript.hsPortalParts.hsBonusPageButton.moveIcons(true);
            hiddenStoryScript.hsPortalParts.hsBonusPageButton.animator.enabled = false;
        }
        // The unread total is saved and sent as a custom analytics event, together with the scene
        // name and the game time rounded to an integer.
        PlayerPrefs.SetInt("unreadHSWordsCount", hiddenStoryScript.unreadCounter);
        PlayerPrefs.Save();
        AnalyticsEvent.Custom("unreadCounter", new Dictionary<string, object>
        { {"unreadCounter",  (hiddenStoryScript.unreadCounter)},
          {"levelName", (SceneManager.GetActiveScene().name) },
          {"gameTime", (Mathf.RoundToInt(menuBehaviour.gameTime)) } });
    }
}
