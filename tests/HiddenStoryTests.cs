using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts from the empty engine that EngineTest's constructor sets up, so no object or
/// pref carries over between tests.
/// </summary>
public class HiddenStoryTests : EngineTest
{
    const string Completeness = "HSPagesСompleteness"; // with a Cyrillic С, as every script writes it
    static readonly string[] Maps = { "Portal", "ParkMap", "GateMap", "CityMap", "TrainMap", "LocationMap", "BrainMap", "UniversityMap" };

    /// <summary>
    /// Handles to the parts a test builds, kept so it can tap them and read their state after
    /// frames have run.
    /// </summary>
    GameObject hsButton, back, bonusButton, tutorial;
    HiddenStoryBehaviour story;
    HSCameraController pages;
    /// <summary>
    /// Indexed by page number 1 to 7; slot 0 stays null, because page 0 is the portal, whose button
    /// is bonusButton.
    /// </summary>
    HSPageButton[] pageButtons = new HSPageButton[8];
    HSPortalParts portal;
    HSPortalLines lines;
    MenuBehaviour menu;

    static SpriteRenderer Sprite(string name, GameObject parent) => Add<SpriteRenderer>(MakeActive(name, parent));
    /// <summary>
    /// The icon stays inactive until its SpriteRenderer is added, so the AlphaControl wakes with a
    /// renderer already on its object.
    /// </summary>
    static AlphaControl Icon(string name, GameObject parent) { AlphaControl ac = Add<AlphaControl>(Make(name, parent)); Add<SpriteRenderer>(ac.gameObject); Activate(ac.gameObject); return ac; }
    /// <summary>
    /// Gives the object an Animator whose controller holds one clip; the lines and the portal also
    /// get a OneFramePlaybackController next to it.
    /// </summary>
    static void Clips(GameObject go) => Add<Animator>(go, a => a.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip() } });

    /// <summary>
    /// Builds the persistent menu. The open and close buttons sit at x = -20 and the collider mask
    /// at x = -40, clear of the story's colliders near the origin. The MenuBehaviour is kept in
    /// menu and its object is returned already active.
    /// </summary>
    GameObject Menu()
    {
        GameObject m = Make("MenuController");
        Add<AudioSource>(m);
        GameObject open = MakeActive("OpenButton", m, new Vector3(-20, 0, 0)); Add<FadeAndColliderSwitch>(open);
        GameObject close = MakeActive("CloseButton", m, new Vector3(-20, 2, 0)); Add<BoxCollider2D>(close);
        menu = Add<MenuBehaviour>(m, b => { b.openButton = open; b.closeButton = close; b.menuContainer = MakeActive("MenuContainer", m); b.collidersMask = Add<BoxCollider2D>(MakeActive("Mask", m, new Vector3(-40, 0, 0))); });
        return Activate(m);
    }

    /// <summary>The story book as the menu scene holds it: a portal page and seven story pages, words[i] on page i.</summary>
    void StoryBook(params int[] words)
    {
        MainCamera();
        Menu();
        // Sets the flag only when the test has not, so the tutorial test's 0 survives; every other
        // book counts the tutorial as already shown.
        if (!PlayerPrefs.HasKey("HS_Tutorial_Shown")) PlayerPrefs.SetInt("HS_Tutorial_Shown", 1);
        // Marks all eight maps reached, each under its map name followed by "Reached".
        foreach (string map in Maps) PlayerPrefs.SetInt(map + "Reached", 1);
        GameObject s = Make("HiddenStory");
        story = Add<HiddenStoryBehaviour>(s);
        AlphaControl visRef = Icon("VisibilityRef", s);
        Add<FadeAndColliderSwitch>(s, f => f.isActive = false); // the back button's fader, first on the object
        // The second fader fades the visibility reference. The level-word test builds its two
        // faders in the same order and names them backFader and pagesFader.
        Add<FadeAndColliderSwitch>(s, f => { f.isActive = false; f.fadeObjects.Add(visRef.gameObject); });
        // The pages get a 6 by 4 collider at the origin, the surface that presses and drags land
        // on.
        GameObject p = Make("Pages", s); Add<BoxCollider2D>(p, c => c.size = new Vector2(6, 4));
        GameObject container = MakeActive("Container", p), row = MakeActive("Buttons", s, new Vector3(0, -3, 0));
        pages = Add<HSCameraController>(p, c =>
        {
            c.hsBehaviourScript = story; c.container = container; c.snapToPoints = true; c.mapKeys = Maps;
            // Snap points 0, 4, 8 … 28, so page i sits at x = 4 × i, matching the position each
            // page container is given on the next line.
            c.points = Enumerable.Range(0, 8).Select(i => 4f * i).ToArray();
            c.pageContainers = Enumerable.Range(0, 8).Select(i => MakeActive("P" + i, container, new Vector3(4 * i, 0, 0))).ToArray();
            // Filled below: slot 0 with the portal's button, slots 1 to 7 with the page buttons.
            c.buttons = new GameObject[8];
        });
        bonusButton = Make("PortalButton", row, new Vector3(-4, -1, 0));
        Add<BoxCollider2D>(bonusButton); Add<Animator>(bonusButton);
        HSBonusPageButton bonus = Add<HSBonusPageButton>(bonusButton, b =>
        {
            b.hsCamController = pages; b.hsBehaviourScript = story;
            b.portalIconInCircle = Icon("PortalIcon", MakeActive("InCircle", bonusButton)).gameObject;
            b.portalIconOutCircle = Icon("OutCircle", bonusButton).gameObject; b.lockIcon = Icon("Lock", bonusButton).gameObject;
        });
        // Activated only after HSBonusPageButton's fields are set, so it wakes with them filled.
        pages.buttons[0] = Activate(bonusButton);
        for (int i = 1; i < 8; i++)
        {
            GameObject b = Make("Page" + i, row);
            TextMesh counter = Add<TextMesh>(Make("Counter", b)); Add<MeshRenderer>(counter.gameObject);
            Add<AlphaControl>(counter.gameObject, a => a.renderType = AlphaControl.RenderType.TextMesh); Activate(counter.gameObject);
            int page = i;
            // page copies i, so each lambda keeps its own page number rather than the loop's last
            // value.
            pageButtons[i] = Add<HSPageButton>(b, pb => { pb.hsCamController = pages; pb.hsBehaviourScript = story; pb.pageIndex = page; pb.icon = Icon("Icon", b).gameObject; pb.counterText = counter.gameObject; });
            pages.buttons[i] = Activate(b);
            // Page i gets words[i] words, or one word when words has no entry i. words[0] is never
            // read, since page 0 is the portal. StoryBook(0, 3) thus puts three words on page 1
            // and one on each of pages 2 to 7.
            for (int k = 0; k < (i < words.Length ? words[i] : 1); k++)
            {
                // Named W{page}_{index}, the names the tests use for the FoundState and _isRead
                // keys, since autoName is set on the word below.
                GameObject w = Make($"W{i}_{k}", pages.pageContainers[i]);
                Add<FadeAndColliderSwitch>(w);
                GameObject text = Make("Text", w); Add<TextMesh>(text); Add<MeshRenderer>(text); Activate(text);
                // Each word points at its page's button and at the shared visibility reference, so
                // found words count toward that page.
                Add<HiddenStoryLevelWord>(w, h => { h.isHSPart = true; h.autoName = true; h.pageButton = b; h.alphaRef = visRef.gameObject; h.mainText = text; h.overRect = Sprite("Rect", w).gameObject; });
                Activate(w);
            }
        }
        GameObject l = Make("Lines", s);
        lines = Add<HSPortalLines>(l, pl => pl.hsCameraController = pages);
        // Seven lines for the seven story pages; line k is read back in the portal test for page k
        // + 1.
        lines.lines = Enumerable.Range(0, 7).Select(i => { GameObject line = Make("Line" + i, l); Sprite("Stroke", line); Clips(line); Add<OneFramePlaybackController>(line); return Activate(line); }).ToArray();
        GameObject pp = Make("Portal", s, new Vector3(3, -4.5f, 0));
        Add<BoxCollider2D>(pp); Clips(pp); Add<OneFramePlaybackController>(pp);
        portal = Add<HSPortalParts>(pp, x =>
        {
            // The two suffixes are passed to the portal unchanged; the tests assert only the
            // portal's results, not the clip names.
            x.hsCameraController = pages; x.hsPortalLines = lines; x.hsBonusPageButton = bonus; x.completeClipSuffix = "_completed"; x.rotationClipSuffix = "_rotation";
            x.parts = Enumerable.Range(0, 7).Select(i => MakeActive("Part" + i, pp)).ToArray();
            // The gate collider sits at the portal's own origin; the portal test expects it
            // enabled once all seven pages are complete.
            x.blinkCircle = Icon("Blink", pp).gameObject; x.mapButton = Add<BoxCollider2D>(MakeActive("Gate", pp, new Vector3(0, 0, 0))).gameObject;
        });
        Activate(pp);
        back = Make("Back", s, new Vector3(2, 4, -1));
        // Its collider joins the first fader on the story object, the back button's fader.
        Add<BoxCollider2D>(back, c => s.GetComponent<FadeAndColliderSwitch>().objectColliders.Add(c));
        lines.backButtonScript = Add<HiddenStoryBackButton>(back, h => { h.hiddenStory = s; h.hsVisibilityRef = visRef.gameObject; h.hsBonusPageButton = bonus; });
        // Top-level and not under the story object, like the menu's own buttons.
        hsButton = Make("HSButton", null, new Vector3(-2, -4, 0));
        Add<BoxCollider2D>(hsButton); Add<FadeAndColliderSwitch>(hsButton); Add<HiddenStoryButtonBehaviour>(hsButton);
        Add<MenuButtons>(hsButton, m => { m.type = MenuButtons.ButtonType.HiddenStory; m.menuController = menu.gameObject; m.hiddenStoryScript = story; });
        // Set here because the story button is made after the back button.
        back.GetComponent<HiddenStoryBackButton>().hiddenStoryButton = hsButton;
        HSLocalizationBehaviour hsLoc = Add<HSLocalizationBehaviour>(s, h => { h.hsCameraController = pages; h.menuBehaviourScript = menu; });
        menu.languageMenu = Add<LanguageMenu>(Make("LanguageMenu"), lm => lm.hsLocalizationBehaviour = hsLoc);
        story.fadeSquare = MakeActive("StoryFade", s); story.backCircle = MakeActive("BackCircle", s); Add<Animator>(story.backCircle);
        story.hsCameraController = pages; story.hsPortalParts = portal; story.includeAllFaders = true;
        story.hiddenStoryButton = hsButton; story.hiddenStoryCloseButton = back;
        // z = -2 puts the tutorial in front of both the pages and the back button, so a tap on it
        // reaches the tutorial first.
        tutorial = Make("Tutorial", s, new Vector3(0, 0, -2));
        BoxCollider2D tutorialCollider = Add<BoxCollider2D>(tutorial, c => c.size = new Vector2(6, 4));
        SpriteRenderer tutorialFade = Sprite("TutorialFade", tutorial);
        // The tutorial starts faded out; its fader drives both the fade sprite and the tutorial's
        // collider.
        Add<FadeAndColliderSwitch>(tutorial, f => { f.isActive = false; f.fadeObjects.Add(tutorialFade.gameObject); f.objectColliders.Add(tutorialCollider); });
        Add<Animator>(tutorial);
        Add<HSTutorialPart>(tutorial, t => { t.fadeSquare = tutorialFade.gameObject; t.buttonAnimator = Add<Animator>(MakeActive("TapIcon", tutorial)); t.colliderMask = menu.collidersMask; });
        story.tutorialPart = Activate(tutorial);
        // Children set active under the still inactive story object wake only when it is activated
        // last. The Step then gives every script its first Start and Update.
        Activate(back); Activate(p); Activate(l); Activate(hsButton); Activate(s);
        EngineHost.Step();
    }

    /// <summary>
    /// A word counts as found through the pref named after it with "FoundState".
    /// </summary>
    static void Found(string word) => PlayerPrefs.SetInt(word + "FoundState", 1);

    [Fact]
    public void StoryBookOpensFromTheMenuPagesSnapWordsAreReadAndBackRestoresTheMenu()
    {
        // Two of page 1's three words are found beforehand and none is marked read, so the story
        // starts with two unread.
        Found("W1_0"); Found("W1_1");
        PlayerPrefs.SetString("currentMap", "GateMap");
        StoryBook(0, 3);
        // While closed, the book is parked out of view at y = -50.
        Assert.Equal(-50f, story.transform.position.y);
        Assert.Equal(2, story.unreadCounter);

        EngineHost.Tap(hsButton);
        EngineHost.Run(1f);
        Assert.True(story.isOpen);
        Assert.Equal(0f, story.transform.position.y);
        // GateMap is index 2 in Maps, so the book opens on snap point 4 × 2 = 8.
        Assert.Equal(8f, pages.containerPos.x);
        Assert.Equal("1", pageButtons[1].counterText.GetComponent<TextMesh>().text);
        Assert.False(menu.openButton.GetComponent<FadeAndColliderSwitch>().isActive);

        // A drag from left to right moves the container back one page, from 8 to 4, where page 1
        // sits; landing there marks its words read.
        EngineHost.Press(new Vector2(100, 960));
        EngineHost.Drag(new Vector2(1000, 960));
        EngineHost.Release();
        EngineHost.Run(3f);
        Assert.Equal(4f, pages.containerPos.x);
        Assert.Equal(1, PlayerPrefs.GetInt("W1_1_isRead"));
        Assert.Equal(0, pageButtons[1].unreadCounter);

        EngineHost.Tap(back);
        EngineHost.Run(1f);
        Assert.False(story.isOpen);
        Assert.Equal(-50f, story.transform.position.y);
        Assert.Equal(0, PlayerPrefs.GetInt("unreadHSWordsCount"));
        Assert.True(menu.openButton.GetComponent<FadeAndColliderSwitch>().isActive);
        Assert.True(hsButton.GetComponent<FadeAndColliderSwitch>().isActive);
        // After closing, the container is back on the current map's page at 8, not on page 1 where
        // the drag left it.
        Assert.Equal(8f, pages.containerPos.x);
    }

    [Fact]
    public void CompletedPagesPlayThePortalAndSevenMakeItTheGate()
    {
        // One found word on each of pages 1 to 7, while the saved progress says only the first
        // five pages are complete.
        for (int i = 1; i < 8; i++) Found($"W{i}_0");
        PlayerPrefs.SetInt("HSPagesCompleted", 5);
        PlayerPrefs.SetString(Completeness, "1111100");
        PlayerPrefs.SetString("currentMap", "ParkMap");
        StoryBook();

        EngineHost.Tap(hsButton);
        // The portal button turns the book to page 0, the portal, where the completion runs.
        EngineHost.Tap(bonusButton);
        EngineHost.Run(6f);

        Assert.Equal(0f, pages.containerPos.x);
        // Pages 6 and 7 are now complete as well, so the count reaches 7 and the completeness
        // string is all ones.
        Assert.Equal(7, PlayerPrefs.GetInt("HSPagesCompleted"));
        Assert.Equal("1111111", PlayerPrefs.GetString(Completeness));
        Assert.Equal(1f, lines.lines[5].GetComponent<OneFramePlaybackController>().animationProgress);
        Assert.Equal(1f, lines.lines[6].GetComponent<OneFramePlaybackController>().animationProgress);
        Assert.True(portal.gateCollider);
        Assert.True(portal.mapButton.GetComponent<Collider2D>().enabled);
        Assert.True(bonusButton.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void TappingAHiddenWordInALevelCollectsItPlaysThePickupLineAndOpensTheStory()
    {
        Add<LevelMainProgress>(MainCamera(), p => p.progressOffset = 2);
        Menu();
        GameObject s = Make("HiddenStory");
        // Two faders in the same order as StoryBook's: the back button's first, the pages' second.
        FadeAndColliderSwitch backFader = Add<FadeAndColliderSwitch>(s, f => f.isActive = false);
        FadeAndColliderSwitch pagesFader = Add<FadeAndColliderSwitch>(s, f => f.isActive = false);
        story = Add<HiddenStoryBehaviour>(s, h => { h.fadeSquare = MakeActive("StoryFade", s); h.backCircle = MakeActive("BackCircle", s); });
        Add<Animator>(story.backCircle);
        // The tree part hangs under an object named Page1, the name FoundNewWord's hiddenStoryPart
        // gives below.
        GameObject tree = Make("Tree", MakeActive("Page1", MakeActive("Parts", s)));
        Add<FadeAndColliderSwitch>(tree); Add<HiddenStoryPart>(tree, h => h.visibilityReference = Sprite("VisRef", s).gameObject);
        Found("Sun"); // a part found earlier, whose visibility reference is a plain renderer
        GameObject sun = Make("Sun", tree.transform.parent.gameObject);
        // The sun's visibility reference is a MeshRenderer rather than a sprite; being found, it
        // is expected faded in after the first Step.
        Add<FadeAndColliderSwitch>(sun); Add<HiddenStoryPart>(sun, h => h.visibilityReference = Add<MeshRenderer>(MakeActive("MeshRef", s)).gameObject);
        GameObject birdPart = Make("Bird", s); // a story part with no main text
        Add<FadeAndColliderSwitch>(birdPart);
        SpriteRenderer birdRect = Sprite("Rect", birdPart);
        Add<HiddenStoryLevelWord>(birdPart, h => { h.isHSPart = true; h.hiddenStoryWordName = "Bird"; h.alphaRef = Sprite("PartRef", s).gameObject; h.overRect = birdRect.gameObject; });
        Activate(tree); Activate(sun); Activate(birdPart); Activate(s);
        GameObject icon = MakeActive("Icon", null, new Vector3(3, 5, 0)), mask = MakeActive("Mask", null);
        WordPickupLine pickup = Add<WordPickupLine>(Make("Pickup"), w => { w.icon = icon; w.mask = mask; w.line = Sprite("Line", w.gameObject).gameObject; });
        Activate(pickup.gameObject);
        GameObject word = Make("BirdWord", null, new Vector3(0, 2, 0));
        Add<BoxCollider2D>(word);
        Add<HiddenStoryLevelWord>(word, h => { h.hiddenStoryWordName = "Bird"; h.progressKey = 2; h.alphaRef = Sprite("Ref", word).gameObject; h.overRect = Sprite("Rect", word).gameObject; h.pickupAnimScript = pickup; h.pickupAnimColor = new Color(1, 0, 0, 1); });
        Activate(word);
        GameObject mapRect = Make("MapRect");
        // The map word names the same story word as the level word; its rectangle starts inactive
        // and is expected shown once Bird is collected.
        Add<HiddenStoryMapWord>(MakeActive("MapWord", null, new Vector3(0, -20, 0)), m => m.hiddenStoryWordName = "Bird").overRect = mapRect;
        GameObject treeWord = Make("TreeWord", null, new Vector3(0, -2, 0));
        Add<BoxCollider2D>(treeWord); Add<FadeAndColliderSwitch>(treeWord); Add<Animator>(treeWord);
        // Tapping this word should find Tree and open the story at the part named Page1.
        Add<FoundNewWord>(treeWord, f => { f.hiddenStoryPart = "Page1"; f.hiddenStoryWordName = "Tree"; f.wordCollider = treeWord.GetComponent<Collider2D>(); });
        Activate(treeWord);
        EngineHost.Step();
        Assert.False(mapRect.activeSelf);
        Assert.True(sun.GetComponent<FadeAndColliderSwitch>().isActive);
        // The story part's rectangle is expected at sorting order 52 after the first frame.
        Assert.Equal(52, birdRect.sortingOrder);

        EngineHost.Tap(word);
        Assert.Equal(1, PlayerPrefs.GetInt("BirdFoundState"));
        Assert.Equal(1, story.unreadCounter);
        Assert.Equal("firstWordPicked", UnityEngine.Analytics.AnalyticsEvent.sent.Single().name);
        Assert.True(pickup.isPlaying);
        EngineHost.Run(1f);
        // One second into the pickup line, the mask is expected at x = 1, checked to one decimal
        // place.
        Assert.Equal(1f, mask.transform.position.x, 1);
        Assert.False(word.GetComponent<Collider2D>().enabled);
        Assert.True(mapRect.activeSelf);
        // Seven more seconds let the pickup animation finish.
        EngineHost.Run(7f);
        Assert.False(pickup.isPlaying);

        EngineHost.Tap(treeWord);
        Assert.Equal(1, PlayerPrefs.GetInt("TreeFoundState"));
        // The pages fader turns on at once and the menu's open button fades out; the back fader
        // follows within two seconds.
        Assert.True(pagesFader.isActive);
        Assert.False(menu.openButton.GetComponent<FadeAndColliderSwitch>().isActive);
        EngineHost.Run(2f);
        Assert.True(backFader.isActive);
        Assert.True(tree.GetComponent<FadeAndColliderSwitch>().isActive);
    }

    [Fact]
    public void FirstOpeningShowsTheTutorialAndHoldingShowsThePagesTranslatedParts()
    {
        Found("W1_0");
        PlayerPrefs.SetString("language", "FR");
        PlayerPrefs.SetInt("HS_Tutorial_Shown", 0);
        PlayerPrefs.SetString("currentMap", "ParkMap");
        for (int i = 1; i < 8; i++)
        {
            GameObject prefab = Make($"HSLocalization_P{i}_FR");
            TMPro.TextMeshPro translation = Add<TMPro.TextMeshPro>(MakeActive("Line", prefab));
            // Each page's translation prefab holds one item, which puts the French line on that
            // page's first word W{i}_0.
            Add<HSLocalizationPart>(prefab, h => h.parts = new[] { new HSLocalizationPartItem(translation, $"W{i}_0", null) });
            // Registered under Localization/FR/, the path the language load asks for, page by
            // page.
            EngineHost.RegisterResource($"Localization/FR/HSLocalization_P{i}_FR", prefab);
            Activate(prefab); // an asset: active, but it never wakes
        }
        StoryBook();
        HSLocalizationBehaviour hsLoc = story.GetComponent<HSLocalizationBehaviour>();
        hsLoc.LoadNewlanguage("FR"); // as the language menu does on a choice
        HSTutorialLocalization texts = StoryTutorialTexts(tutorial);
        texts.hsLocalizationBehaviour = hsLoc;
        GameObject area = Make("LocalizationArea", menu.gameObject, new Vector3(0, 0, 5)); // the persistent menu's hold area, behind the pages
        Add<BoxCollider2D>(area, c => c.size = new Vector2(12, 20));
        // The hold area is wired to the menu, the story, the pages and the localization script;
        // newSceneLoaded is set as if the scene had just loaded.
        Add<localizationArea>(area, a => { a.menuBehaviourScript = menu; a.hsScript = story; a.hsCamScript = pages; a.hsLocalizationBehaviourScript = hsLoc; a.colliderMask = MakeActive("LocColliderMask", menu.gameObject); a.newSceneLoaded = true; });
        Activate(area);

        EngineHost.Tap(hsButton);
        EngineHost.Run(1f);
        Assert.True(story.isOpen);
        Assert.True(tutorial.GetComponent<FadeAndColliderSwitch>().isActive);
        // While the tutorial shows, page 2's container is hidden; it comes back once the tutorial
        // is dismissed.
        Assert.False(pages.pageContainers[2].activeSelf);
        // The tutorial's first three texts, joined with spaces, read as the French sentence loaded
        // through LoadNewlanguage.
        Assert.Equal("Vous avez trouvé votre premier mot", string.Join(" ", texts.youText.text, texts.foundText.text, texts.firstText.text));
        // The found rectangle is expected at an x scale of 2.9 for French.
        Assert.Equal(2.9f, texts.foundRectangle.transform.localScale.x);

        EngineHost.Tap(tutorial);
        EngineHost.Run(1f);
        Assert.Equal(1, PlayerPrefs.GetInt("HS_Tutorial_Shown"));
        // A tap on the tutorial saves it as shown and deactivates it.
        Assert.False(tutorial.activeSelf);
        Assert.True(pages.pageContainers[2].activeSelf);

        // The translation shown is the one found under page 1's container, where the book's first
        // page keeps its parts.
        TMPro.TextMeshPro shown = pages.pageContainers[1].GetComponentInChildren<HSLocalizationPart>().parts[0].part;
        // Holding the area for a second fades the translation fully in; half a second after
        // release it is fully out.
        EngineHost.Press(area);
        EngineHost.Run(1f);
        Assert.Equal(1f, shown.color.a);
        EngineHost.Release();
        EngineHost.Run(0.5f);
        Assert.Equal(0f, shown.color.a);

        // A key line without a block before one with a block, on a device whose decimal separator is a comma.
        EngineHost.RegisterResource("Localization/EN/EN", new TextAsset("*HSTutorialYou You have\n*HSTutorialFound[6*0*2.4] found\n*HSTutorialFirst your first word\n*HSTutorialTap Tap\n*HSTutorialOpen to open the story\n"));
        // On the comma device the block's 2.4 must still come out as 2.4, so the number is read
        // with a point whatever the device's separator.
        OnACommaDevice(() => texts.LoadLocalization("EN"));
        Assert.Equal("You have", texts.youText.text);
        Assert.Equal(2.4f, texts.foundRectangle.transform.localScale.x);
    }
}
