/*
 * Builds a language menu and a first-bird level by hand from components, then taps, holds and
 * steps time to check translated texts, fades and blur values. Menu wires a menu root with EN and
 * FR buttons, a localization tutorial, a new-game box and a multiline text. It keeps the root
 * inactive until everything is assigned. StartLevel registers a scene that adds the level's
 * translation item, the hold area and the camera blur on top of such a menu, with the language
 * saved beforehand. Later tests reuse these builders for holds, English and Korean output, and
 * culture-independent style parsing.
 */
using LeTai.Asset.TranslucentImage;
using TMPro;
using UnityEngine;
using Xunit;

public class TranslationTests : EngineTest
{
    /// <summary>
    /// Adds an active child named Text carrying a TextMeshPro, the text target used by the
    /// tutorial, box and multiline scripts.
    /// </summary>
    static TextMeshPro Tmp(GameObject parent) => Add<TextMeshPro>(MakeActive("Text", parent));

    static GameObject Button(string language, GameObject parent, float x)
    {
        // The collider gives taps something to hit. The ChooseLanguageButton gets the language
        // code as its language and a Back child of its own.
        GameObject b = MakeActive(language, parent, new Vector3(x, 0, 0));
        Add<BoxCollider2D>(b);
        Add<ChooseLanguageButton>(b, c => { c.language = language; c.back = MakeActive("Back", b); });
        return b;
    }

    // The persistent menu with its language menu: EN and FR buttons in the container, a new-game box, a multiline
    // text, and the tutorial scripts that ChangeLanguage reloads.
    static LanguageMenu Menu(string sceneType, float containerX, string[] markers, params GameObject[] labels)
    {
        // The root is created inactive and only activated at the end, so every component is fully
        // wired before it wakes.
        GameObject root = Make("MenuController");
        Add<AudioSource>(root);
        // containerX places the menu container. The level uses -17, and the hold test moves it to
        // zero, where a hold is then ignored.
        GameObject container = MakeActive("MenuContainer", root, new Vector3(containerX, 0, 0));
        MenuBehaviour menu = Add<MenuBehaviour>(root, m => { m.sceneType = sceneType; m.menuContainer = container; m.aspectRatioAndSize = Add<AspectRatioAndSize>(Make("Aspect", root)); });
        LanguageMenu lm = Add<LanguageMenu>(root, l => { l.menuBehaviour = menu; l.menuMarkers = markers; l.menuLabels = labels; menu.languageMenu = l; });
        // Index 0 is English and index 1 is French; the tests tap the buttons by these indexes.
        lm.buttons = new[] { Button("EN", container, -1), Button("FR", container, 1) };
        GameObject tut = MakeActive("LocalizationTutorial", root, new Vector3(20, 0, 0));
        // The same tutorial instance is assigned to both the language menu and the menu behaviour.
        lm.localizationTutorial = menu.localizationTutorial = Add<LocalizationTutorial>(tut, t =>
        {
            t.closeButton = MakeActive("Close", tut); t.eyeIcon = MakeActive("Eye", tut); Add<SpriteRenderer>(t.eyeIcon);
            t.eyeLabel = Add<TextMesh>(MakeActive("EyeLabel", tut));
            (t.tapHoldText, t.understandText, t.birdsText) = (Tmp(tut), Tmp(tut), Tmp(tut));
            (t.tapHoldTextKey, t.understandTextKey, t.birdsTextKey) = ("LocTutorialTapHold", "LocTutorialUnderstand", "LocTutorialBirds");
            t.menuBehaviour = menu; t.languageMenu = lm;
        });
        GameObject hs = MakeActive("HSTutorial", root);
        lm.hsTutorialLocalization = StoryTutorialTexts(hs);
        lm.hsLocalizationBehaviour = Add<HSLocalizationBehaviour>(Make("HSLocalization", root));
        GameObject box = MakeActive("NewGameBox", root);
        // One NewGameBoxLocalization serves as both the new-game and the quit-game box,
        // translating the StartSound key into its single text.
        lm.newGameBox = lm.quitGameBox = Add<NewGameBoxLocalization>(box, b => { b.languageMenu = lm; b.textScripts = new[] { Tmp(box) }; b.textKeys = new[] { "StartSound" }; });
        GameObject multi = MakeActive("Multi", root);
        // With multiline set, the TutorialEnd text is expected to come out as two lines joined by
        // a newline.
        lm.multiLocalizationScripts = new[] { Add<singleMultiLocalization>(multi, s => { s.languageMenu = lm; s.textScript = Tmp(multi); s.textKey = "TutorialEnd"; s.multiline = true; }) };
        Activate(root);
        return lm;
    }

    [Fact]
    public void TheFrenchButtonRelabelsTheMenuAndEnglishRestoresIt()
    {
        MainCamera();
        GameObject label = MakeActive("Label");
        TextMesh text = Add<TextMesh>(label, t => t.text = "Choose your language");
        // The StartLanguageChoice marker pairs with the label, which is why French turns it into
        // "Choisissez votre langue".
        LanguageMenu menu = Menu("title", 0, new[] { "StartLanguageChoice" }, label);
        TextMeshPro box = menu.newGameBox.textScripts[0], multi = menu.multiLocalizationScripts[0].textScript;
        EngineHost.Step();

        // Tapping FR saves FR and relabels the label, the box and the multiline text in one go;
        // tapping EN afterwards restores the English strings.
        EngineHost.Tap(menu.buttons[1]);
        Assert.Equal("FR", PlayerPrefs.GetString("language"));
        Assert.Equal("Choisissez votre langue", text.text);
        Assert.Equal("À jouer avec le son", box.text);
        Assert.Equal("Tutoriel terminé\nTouchez pour continuer", multi.text);

        EngineHost.Tap(menu.buttons[0]);
        Assert.Equal("EN", PlayerPrefs.GetString("language"));
        Assert.Equal("Choose your language", text.text);
        Assert.Equal("Best played with sound", box.text);
        Assert.Equal("Tutorial completed\nTap to continue", multi.text);
    }

    /// <summary>
    /// Holds the handles that StartLevel's scene builder fills in, so the tests can reach the
    /// objects created inside the scene callback.
    /// </summary>
    sealed class Level { public LocalizationTutorial tutorial; public GameObject area; public LocalizationItem item; public TextMeshPro line; public TextMesh completed; public TranslucentImageSource blur; }

    // The first bird level (its lines ship in the language files) at progress 1, with its translation item, the hold
    // area and the camera blur, started with the saved language.
    static Level StartLevel(string language)
    {
        // The language is saved before the scene starts, because the level reads it during
        // start-up.
        PlayerPrefs.SetString("language", language);
        var level = new Level();
        EngineHost.RegisterScene("FirstBird", () =>
        {
            GameObject cam = MainCamera();
            level.blur = Add<TranslucentImageSource>(cam);
            // A progress offset of 1 selects the level's line, which is "Balayez encore" in
            // French.
            Add<LevelMainProgress>(cam, p => p.progressOffset = 1);
            GameObject item = Make("Localization");
            level.line = Tmp(item);
            level.completed = Add<TextMesh>(MakeActive("LevelCompleted"), t => t.text = "Level completed");
            level.item = Add<LocalizationItem>(item, i => { i.localizationText = level.line; i.levelCompletedText = level.completed; });
            Add<LocalizationBehaviour>(cam, b => b.localizationItems = new[] { level.item });
            LanguageMenu menu = Menu("level", -17, new string[0]);
            level.tutorial = menu.localizationTutorial;
            level.area = menu.localizationAreaBox = Make("LocalizationArea");
            // A 5 by 9 collider is the press target for holds on the area.
            Add<BoxCollider2D>(level.area, c => c.size = new Vector2(5, 9));
            menu.menuBehaviour.localizationAreaScript = Add<localizationArea>(level.area, a =>
            {
                a.hsScript = Add<HiddenStoryBehaviour>(Make("HiddenStory"));
                a.menuBehaviourScript = menu.menuBehaviour;
                a.colliderMask = MakeActive("ColliderMask");
                a.backgroundSR = Add<SpriteRenderer>(MakeActive("Background"));
            });
            // The item and the area are activated only after their fields are set.
            Activate(item); Activate(level.area);
        });
        EngineHost.StartScene("FirstBird");
        EngineHost.Step();
        return level;
    }

    [Fact]
    public void HoldingTheAreaShowsTheLineOfTheProgressOverTheBlurButNotOnAShortTapOrAnOpenMenu()
    {
        Level level = StartLevel("FR");
        Assert.Equal("Touchez et maintenez pour traduire", level.tutorial.tapHoldText.text);

        EngineHost.Press(level.area);
        EngineHost.Run(0.1f);
        // After 0.1 s of holding the blur is still 0. By 1 s in total the line is opaque and the
        // blur strength is 40.
        Assert.Equal(0f, level.blur.Strength);
        EngineHost.Run(0.9f);
        Assert.Equal("Balayez encore", level.line.text);
        Assert.Equal(1f, level.line.color.a);
        Assert.Equal(40f, level.blur.Strength);

        EngineHost.Release();
        // Releasing fades the line and the blur back to 0 within half a second.
        EngineHost.Run(0.5f);
        Assert.Equal(0f, level.line.color.a);
        Assert.Equal(0f, level.blur.Strength);

        // Moving the container to the origin counts as an open menu, and a full one-second hold
        // then shows neither the line nor the blur.
        level.area.GetComponent<localizationArea>().menuBehaviourScript.menuContainer.transform.position = Vector3.zero;
        EngineHost.Press(level.area);
        EngineHost.Run(1f);
        Assert.Equal(0f, level.blur.Strength);
        Assert.Equal(0f, level.line.color.a);
    }

    [Fact]
    public void HoldingALayerMovesItsMeshBlurAndLightnessStepByStepToTheEnd()
    {
        MainCamera();
        GameObject layer = Make("Layer");
        Add<BoxCollider2D>(layer);
        MeshRenderer mesh = Add<MeshRenderer>(MakeActive("BlurMesh"));
        Add<localizationLayer>(layer, l => l.blurMesh = mesh);
        Activate(layer);

        EngineHost.Press(layer);
        EngineHost.Run(0.15f);
        // After 0.15 s of holding, the lightness is part way down, between -0.01 and -0.2. After
        // 1.65 s in total it has settled at the end values: blur size 8 and lightness -0.25.
        Assert.InRange(mesh.material.GetFloat("_Lightness"), -0.2f, -0.01f);
        EngineHost.Run(1.5f);
        Assert.Equal(8f, mesh.material.GetFloat("_BlurSize"));
        Assert.Equal(-0.25f, mesh.material.GetFloat("_Lightness"));
    }

    [Fact]
    public void EnglishShowsNothingAndKoreanShowsTheWholeLevelCompletedText()
    {
        Level en = StartLevel("EN");
        EngineHost.Press(en.area);
        EngineHost.Run(1f);
        // In English a hold deactivates the item and adds no blur, and the completed text keeps
        // its original English.
        Assert.False(en.item.gameObject.activeSelf);
        Assert.Equal(0f, en.blur.Strength);
        Assert.Equal("Level completed", en.completed.text);

        EngineHost.Reset();
        // The level's block has no style of its own, so it takes the DefaultTextSettings.
        Level ko = StartLevel("KO");
        Assert.Equal("레벨 완료", ko.completed.text);
        Assert.Equal(65, ko.completed.fontSize);
        // The Korean line arrives wrapped in a Gothic font tag at size 5.
        Assert.Equal("<font=\"Gothic\">한 번 더 스와이프하세요", ko.line.text);
        Assert.Equal(5f, ko.line.fontSize);
    }

    [Fact]
    public void AStyleWithADecimalPointReadsTheSameOnACommaDecimalDevice()
    {
        string fr = ((TextAsset)Resources.Load("Localization/FR/FR")).text;
        // The real French file is reloaded with two changes: the FirstBird header gets a [5.5*0*0]
        // style, and a style value of 50 becomes 49.6. The result is registered in place of the
        // resource.
        EngineHost.RegisterResource("Localization/FR/FR", new TextAsset(fr.Replace("*FirstBird", "*FirstBird[5.5*0*0]").Replace("[50*", "[49.6*")));
        Level level = null;
        // Both values use a decimal point. Getting 5.5 and 50 on a comma-decimal device shows that
        // parsing does not follow the device's decimal separator.
        OnACommaDevice(() => level = StartLevel("FR"));
        Assert.Equal(5.5f, level.line.fontSize);
        Assert.Equal(50, level.completed.fontSize);
    }
}
