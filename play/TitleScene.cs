/*
 * Lays out the Title scene and registers the scenes it can load. Build makes each top-level object
 * inactive through Root and hangs children and components under it with Child, Tmp, Toggle and
 * LanguageButton. It wires the scripts' fields to one another and only at the end switches the
 * roots on, so the scripts start with every reference in place. Every other scene gets only the
 * camera from MainCamera, whose fade square lets levelFadeIn and loadLevelButton work there too.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The engine's part for the Title scene: its objects, made from the real classes and laid out as the scripts
/// look them up, with the inspector values they read. The persistent menu, music and hidden story come with it,
/// as the first scene brings them. The scenes that Title loads are built only as far as their camera.
/// </summary>
public static class TitleScene
{
    /// <summary>
    /// Also handed to MenuBehaviour.mapKeys, which names a loaded scene a map only if it is in this
    /// array: "ParkMap" gives "map", "Title" gives "title", and "Tutorial" gives "level".
    /// </summary>
    public static readonly string[] Maps = { "ParkMap", "GateMap", "CityMap", "StairsMap", "TrainMap", "LocationMap", "BrainMap", "UniversityMap", "BonusMap" };
    /// <summary>Registers Title and the scenes it loads; call after EngineHost.Reset.</summary>
    public static void Register()
    {
        EngineHost.RegisterScene("Title", Build);
        // Activated at once, because MainCamera leaves the camera inactive.
        EngineHost.RegisterScene("Tutorial", () => Activate(MainCamera()));
        foreach (string map in Maps) EngineHost.RegisterScene(map, () => Activate(MainCamera()));
    }

    public static void Build()
    {
        GameObject cam = MainCamera();
        cam.AddComponent<StartLanguageMain>();
        LanguageAutoDetection detection = cam.AddComponent<LanguageAutoDetection>();
        TitleMainScript titleMain = cam.AddComponent<TitleMainScript>();

        GameObject music = Root("MusicController");
        AudioSource musicSource = music.AddComponent<AudioSource>();
        musicSource.Play(); // plays on awake, as the scene's source is set to
        music.AddComponent<MusicController>();
        music.AddComponent<MusicBehaviour>();

        // The persistent menu, off screen at x -17 until opened.
        GameObject menu = Root("MenuController");
        // MenuBehaviour and the AudioSource share the root, since SoundHapticFeedback plays the
        // button sound through GetComponent<AudioSource> on its own object.
        menu.AddComponent<MenuController>();
        menu.AddComponent<AudioSource>();
        MenuBehaviour menuBehaviour = menu.AddComponent<MenuBehaviour>();
        AspectRatioAndSize aspect = menu.AddComponent<AspectRatioAndSize>();
        // MenuBehaviour fetches the FadeAndColliderSwitch from openButton with GetComponent when
        // the menu opens or closes, so the switch must sit on OpenButton itself. With the menu
        // root at the origin, OpenButton's world position is MenuButton's offset, (5, 12).
        GameObject openButton = Child("OpenButton", Child("MenuButton", menu, 5, 12));
        openButton.AddComponent<FadeAndColliderSwitch>();
        // x -17 is the off-screen position that closeMenuBeforeHiddenStory writes; OpenMenu moves
        // the container to x 0, keeping y and z.
        GameObject container = Child("MenuContainer", menu, -17, 0);
        // Each toggle gets its On and Off children as icons; SoundMenuButton.Start switches them
        // with SetActive, so both must be set before the root wakes.
        Toggle<SoundMenuButton>("SoundButton", container, 2, (b, on, off) => { b.activeIcon = on; b.inactiveIcon = off; });
        Toggle<MusicMenuButton>("MusicButton", container, -2, (b, on, off) => { b.activeIcon = on; b.inactiveIcon = off; });
        LanguageMenu languageMenu = Child("LanguageMenu", container, 0, -4).AddComponent<LanguageMenu>();
        NewGameBoxLocalization newGameBox = Child("NewGameBox", container, 0, 4).AddComponent<NewGameBoxLocalization>();
        NewGameBoxLocalization quitGameBox = Child("QuitGameBox", container, 0, 6).AddComponent<NewGameBoxLocalization>();
        newGameBox.languageMenu = quitGameBox.languageMenu = languageMenu;

        GameObject areaObject = Child("LocalizationArea", menu, 0, 0, 2);
        // The area's box is 16 by 28, the same size as the title's StartTap collider.
        areaObject.AddComponent<BoxCollider2D>().size = new Vector2(16, 28);
        localizationArea area = areaObject.AddComponent<localizationArea>();
        area.menuBehaviourScript = menuBehaviour;
        area.colliderMask = Child("ColliderMask", areaObject);
        area.backgroundSR = Child("Background", areaObject).AddComponent<SpriteRenderer>();

        // Placed at x -17 like the menu container, off screen until moved.
        GameObject tutorialObject = Child("LocalizationTutorial", menu, -17, -8);
        tutorialObject.AddComponent<FadeAndColliderSwitch>();
        LocalizationTutorial tutorial = tutorialObject.AddComponent<LocalizationTutorial>();
        tutorial.tapHoldText = Tmp("TapHoldText", tutorialObject, 0, "");
        tutorial.understandText = Tmp("UnderstandText", tutorialObject, -1, "");
        tutorial.birdsText = Tmp("BirdsText", tutorialObject, -2, "");
        (tutorial.tapHoldTextKey, tutorial.understandTextKey, tutorial.birdsTextKey) = ("LocTutorialTapHold", "LocTutorialUnderstand", "LocTutorialBirds");
        tutorial.eyeIcon = Child("EyeIcon", tutorialObject, 0, 2);
        tutorial.eyeIcon.AddComponent<SpriteRenderer>();
        tutorial.eyeLabel = Child("EyeLabel", tutorial.eyeIcon).AddComponent<TextMesh>();
        tutorial.closeButton = Child("CloseButton", tutorialObject, 3, 3);
        // closeButtonRefSR is the close button's own renderer; the black box is a separate
        // renderer on a child.
        tutorial.closeButtonRefSR = tutorial.closeButton.AddComponent<SpriteRenderer>();
        tutorial.closeButtonBlackBoxSR = Child("BlackBox", tutorial.closeButton).AddComponent<SpriteRenderer>();
        tutorial.menuBehaviour = menuBehaviour;
        tutorial.languageMenu = languageMenu;

        // The hidden story: kept across scenes, below the view until opened; its pages are not open here.
        GameObject story = Root("HiddenStory");
        story.AddComponent<HiddenStoryController>();
        HiddenStoryBehaviour storyBehaviour = story.AddComponent<HiddenStoryBehaviour>();
        storyBehaviour.fadeSquare = Child("HSFadeSquare", story);
        storyBehaviour.fadeSquare.AddComponent<SpriteRenderer>();
        GameObject pages = Child("HSPages", story);
        // Switched off before its controller is added, so HSCameraController does not wake even
        // when the story root is activated, and the pages stay closed.
        pages.SetActive(false);
        HSCameraController pagesController = pages.AddComponent<HSCameraController>();
        pagesController.hsBehaviourScript = storyBehaviour;
        pagesController.container = Child("Container", pages);
        // The story behaviour and the page controller point at each other, and the story's
        // localization reaches the pages through the same controller.
        storyBehaviour.hsCameraController = pagesController;
        HSLocalizationBehaviour storyLocalization = story.AddComponent<HSLocalizationBehaviour>();
        storyLocalization.languageMenu = languageMenu;
        storyLocalization.menuBehaviourScript = menuBehaviour;
        storyLocalization.hsCameraController = pagesController;
        GameObject storyTutorial = Child("HSTutorial", story);
        HSTutorialLocalization hsTutorial = storyTutorial.AddComponent<HSTutorialLocalization>();
        hsTutorial.hsLocalizationBehaviour = storyLocalization;
        (hsTutorial.youText, hsTutorial.youTextKey) = (Tmp("YouText", storyTutorial, 0, ""), "HSTutorialYou");
        (hsTutorial.foundText, hsTutorial.foundTextKey) = (Tmp("FoundText", storyTutorial, -1, ""), "HSTutorialFound");
        hsTutorial.foundRectangle = Child("FoundRectangle", hsTutorial.foundText.gameObject);
        hsTutorial.foundBorderSR = Child("FoundBorder", hsTutorial.foundText.gameObject).AddComponent<SpriteRenderer>();
        (hsTutorial.firstText, hsTutorial.firstTextKey) = (Tmp("FirstText", storyTutorial, -2, ""), "HSTutorialFirst");
        (hsTutorial.tapText, hsTutorial.tapTextKey) = (Tmp("TapText", storyTutorial, -3, ""), "HSTutorialTap");
        (hsTutorial.openText, hsTutorial.openTextKey) = (Tmp("OpenText", storyTutorial, -4, ""), "HSTutorialOpen");
        area.hsScript = storyBehaviour;
        area.hsCamScript = pagesController;
        area.hsLocalizationBehaviourScript = storyLocalization;

        menuBehaviour.openButton = openButton;
        menuBehaviour.menuContainer = container;
        menuBehaviour.mapKeys = Maps;
        menuBehaviour.languageMenu = languageMenu;
        menuBehaviour.localizationAreaScript = area;
        menuBehaviour.localizationTutorial = tutorial;
        menuBehaviour.aspectRatioAndSize = aspect;
        // Only a named clip: SoundHapticFeedback plays it with PlayOneShot, and the AudioSource
        // keeps it as lastOneShot and counts the plays.
        menuBehaviour.singleButtonSound = new AudioClip { name = "ButtonSound" };
        // The language menu reaches every localized part built above: the area, both tutorials,
        // the story and the two boxes.
        languageMenu.menuBehaviour = menuBehaviour;
        languageMenu.localizationAreaBox = areaObject;
        languageMenu.localizationTutorial = tutorial;
        languageMenu.hsTutorialLocalization = hsTutorial;
        languageMenu.hsLocalizationBehaviour = storyLocalization;
        languageMenu.newGameBox = newGameBox;
        languageMenu.quitGameBox = quitGameBox;

        // The title: a tap anywhere (behind the texts) starts the game.
        GameObject titleBox = Root("TitleBox");
        TextMeshPro soundText = Tmp("SoundText", titleBox, -6, "Best played with sound");
        // SoundText alone among the texts gets a collider, 10 by 1.5 around its y of -6, for
        // StartMusicButton.
        soundText.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(10, 1.5f);
        soundText.gameObject.AddComponent<StartMusicButton>();
        TextMeshPro tapText = Tmp("TapText", titleBox, -9, "Tap to continue");
        GameObject startTapObject = Child("StartTap", titleBox, 0, 0, 1);
        startTapObject.AddComponent<BoxCollider2D>().size = new Vector2(16, 28);
        StartTap startTap = startTapObject.AddComponent<StartTap>();
        titleMain.openMenuButton = openButton;
        titleMain.localMusic = music;
        titleMain.startTap = startTap;

        // The first-launch choice: the device's language (Main) or English.
        GameObject choiceBox = Root("LanguageChoiceBox");
        detection.choiceText = Child("ChoiceText", choiceBox, 0, 4).AddComponent<TextMesh>();
        // Passing detection.languageButtonLabel as the out argument stores the main button's label
        // straight into that field. Its text is left for detection to fill, while the English
        // label is fixed below.
        StartChooseLanguageButton main = LanguageButton("MainLanguageButton", choiceBox, 0, StartChooseLanguageButton.StartChooseLanguageButtonType.Main, out detection.languageButtonLabel);
        StartChooseLanguageButton english = LanguageButton("EnglishLanguageButton", choiceBox, -3, StartChooseLanguageButton.StartChooseLanguageButtonType.English, out TextMesh englishLabel);
        englishLabel.text = "English";
        detection.titleBox = titleBox;
        detection.languageChoiceBox = choiceBox;
        detection.languageMenu = languageMenu;
        detection.soundTextTMPro = soundText;
        detection.tapTextTMPro = tapText;
        detection.buttons = new[] { main, english };

        // Roots are switched on only after every field above is set; their children were made
        // active, so they come on with them.
        foreach (GameObject root in new[] { cam, music, menu, story, titleBox, choiceBox }) Activate(root);
    }

    // Main Camera with levelFadeIn and its fade square, opaque as a scene starts; left inactive.
    static GameObject MainCamera()
    {
        // At z -10 the camera stands in front of the z 0 layout, looking along +z as an unrotated
        // camera does.
        GameObject cam = Root("Main Camera", -10);
        // The tag makes this the object Camera.main returns, which loadLevelButton and PrintTexts
        // rely on.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // Local z 5 puts the square at world z -5, between the camera and the layout.
        GameObject square = Child("FadeSquare", cam, 0, 0, 5);
        // Made opaque through material.color, the value levelFadeIn reads and lowers;
        // SpriteRenderer.color is kept apart and left white.
        square.AddComponent<SpriteRenderer>().material.color = new Color(0, 0, 0, 1);
        cam.AddComponent<levelFadeIn>().fadeSquare = square;
        return cam;
    }

    /// <summary>
    /// A 6 by 2 box takes the tap; the label and the slightly offset Back square are children, and
    /// type tells Main from English.
    /// </summary>
    static StartChooseLanguageButton LanguageButton(string name, GameObject parent, float y, StartChooseLanguageButton.StartChooseLanguageButtonType type, out TextMesh label)
    {
        GameObject button = Child(name, parent, 0, y);
        button.AddComponent<BoxCollider2D>().size = new Vector2(6, 2);
        label = Child("Label", button).AddComponent<TextMesh>();
        StartChooseLanguageButton script = button.AddComponent<StartChooseLanguageButton>();
        script.type = type;
        script.back = Child("Back", button, 0, 0, 0.1f);
        script.back.AddComponent<SpriteRenderer>();
        return script;
    }

    /// <summary>
    /// The set callback receives the new script and its On and Off children and assigns them to
    /// that class's icon fields; the collider keeps its default 1 by 1 size.
    /// </summary>
    static void Toggle<T>(string name, GameObject parent, float y, Action<T, GameObject, GameObject> set) where T : MonoBehaviour
    {
        GameObject button = Child(name, parent, 0, y);
        button.AddComponent<BoxCollider2D>();
        set(button.AddComponent<T>(), Child("On", button), Child("Off", button));
    }

    static TextMeshPro Tmp(string name, GameObject parent, float y, string text)
    {
        TextMeshPro t = Child(name, parent, 0, y).AddComponent<TextMeshPro>();
        t.text = text;
        return t;
    }

    // A root made inactive, so that its components wake once the scene is laid out.
    static GameObject Root(string name, float z = 0)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        // A root has no parent, so its local position is its world position; only z is given, as
        // for the camera's -10.
        go.transform.localPosition = new Vector3(0, 0, z);
        return go;
    }

    static GameObject Child(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        // A new object starts active, so children come on with their root.
        var go = new GameObject(name);
        // Passing false keeps the local position relative to the parent, so BlackBox under
        // CloseButton at (3, 3) under the tutorial at (-17, -8) lands at world (-14, -5).
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Activate(GameObject go) { go.SetActive(true); return go; }
}
