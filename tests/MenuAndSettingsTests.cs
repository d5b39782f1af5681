/*
 * Tests for the pause menu and settings toggles: each builds a small scene from engine objects,
 * drives it with taps, key presses and timed steps through EngineHost, and checks saved
 * PlayerPrefs keys, component flags, positions and the active scene. Menu assembles the persistent
 * menu that most tests share, and Button, Icons and MapMedal build the smaller parts. Scenes
 * registered with RegisterScene are built by their callbacks each time they load, so references
 * captured inside a callback point at the latest load. Components are added and wired while their
 * objects are still inactive and only activated once every field is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuAndSettingsTests : EngineTest
{
    [Fact]
    public void UnlockAllLevelsTogglesTheKeyTheLabelAndThePaths()
    {
        // Unlocking levels: a path keyed "HandCompleted" whose unlock fader is expected to stay
        // off until the toggle is tapped, since that key is never saved here.
        MainCamera();
        GameObject menu = Make("MenuController");
        Add<AudioSource>(menu);
        Add<MenuBehaviour>(menu);
        Activate(menu);
        GameObject pathObject = Make("Path1");
        Add<FadeSequence>(pathObject);
        GameObject fader = Make("Fader");
        FadeAndColliderSwitch unlockFader = Add<FadeAndColliderSwitch>(fader);
        Add<PathBehaviour>(pathObject, p => { p.key = "HandCompleted"; p.unlockLevelFader = unlockFader; });
        Activate(fader); Activate(pathObject);
        GameObject toggle = Make("UnlockLevels");
        Add<BoxCollider2D>(toggle);
        TextMesh label = Add<TextMesh>(toggle);
        UnlockLevels unlock = Add<UnlockLevels>(toggle, u => u.label = label);
        Activate(toggle);
        // One step lets every component start before the fader's initial state is checked.
        EngineHost.Step();
        Assert.False(unlockFader.isActive);

        EngineHost.Tap(toggle);

        // The first tap is expected to save levelsUnlocked as 1, switch the label to its
        // spaced-out text and turn the path's fader on; the second tap must save 0 and turn it off
        // again.
        Assert.Equal(1, PlayerPrefs.GetInt("levelsUnlocked"));
        Assert.Equal("L E V E L S\nU N L O C K E D", label.text);
        Assert.True(unlockFader.isActive);

        EngineHost.Tap(toggle);
        Assert.Equal(0, PlayerPrefs.GetInt("levelsUnlocked"));
        Assert.False(unlockFader.isActive);
    }

    // The persistent menu as its prefab has it: MenuController with the button-sound source, the menu parked at x -17
    // with its close button, the open button, and (on an inactive child, asleep) the localization parts it flags.
    static MenuBehaviour Menu()
    {
        // The "Asleep" child is never activated, so parts hung on it keep their fields but do not
        // run on their own.
        GameObject mc = Make("MenuController"), asleep = Make("Asleep", mc);
        Add<MenuController>(mc); Add<AudioSource>(mc);
        GameObject container = Make("MenuContainer", mc, new Vector3(-17, 0, 0));
        GameObject close = Activate(Button("CloseMenu", container, new Vector3(19, 4, 0)));
        // The close button starts with its collider off; the new-game test later expects it back
        // on after the dialog is cancelled.
        close.GetComponent<Collider2D>().enabled = false;
        Add<CloseMenuButton>(close, c => c.menu = mc);
        GameObject open = Button("OpenMenu", mc, new Vector3(2, 4, 0));
        // The open button's own collider is registered with its fader so the fader can switch that
        // collider along with the fade.
        Add<FadeAndColliderSwitch>(open, f => f.objectColliders.Add(open.GetComponent<Collider2D>()));
        MenuBehaviour menu = Add<MenuBehaviour>(mc, m =>
        {
            // "ParkMap" is the only map key; the quit-box test expects the menu to report
            // sceneType "map" in that scene.
            m.menuContainer = container; m.openButton = open; m.closeButton = close; m.mapKeys = new[] { "ParkMap" };
            m.singleButtonSound = new AudioClip();
            m.localizationAreaScript = Add<localizationArea>(asleep); m.localizationTutorial = Add<LocalizationTutorial>(asleep);
        });
        // Added after MenuBehaviour so the open button can be given the finished menu component.
        Add<OpenMenuButton>(open, o => { o.menu = mc; o.menuBehaviour = menu; });
        // Activated last, after all fields are wired, with the controller object after its
        // children.
        Activate(container); Activate(open); Activate(mc);
        return menu;
    }

    static GameObject Button(string name, GameObject parent, Vector3 position)
    {
        GameObject go = Make(name, parent, position);
        Add<BoxCollider2D>(go);
        return go;
    }

    /// <summary>
    /// Returns the On and Off icon children, both active, for the toggle buttons to switch between.
    /// </summary>
    static (GameObject, GameObject) Icons(GameObject parent) => (Activate(Make("On", parent)), Activate(Make("Off", parent)));

    // A map's level button with its end medal, coloured by ExpertModeMap from the level's saved result.
    static SpriteRenderer MapMedal(string key)
    {
        // The medal child is active from the start; the level object is activated only after
        // ExpertModeMap has its key and end icon.
        GameObject level = Make(key), medal = Activate(Make("Medal", level));
        Add<ExpertModeMap>(level, m => { m.levelCompletedKey = key; m.endIcon = medal; });
        SpriteRenderer sr = Add<SpriteRenderer>(medal);
        Activate(level);
        return sr;
    }

    [Fact]
    public void PauseMenuOpensClosesRestartsTheLevelAndStartsANewGame()
    {
        // Counts builds of Level1, so the initial start plus one restart must give 2.
        int levelLoads = 0;
        EngineHost.RegisterScene("Title", () => MainCamera());
        EngineHost.RegisterScene("Level1", () =>
        {
            GameObject cam = MainCamera();
            Add<LevelMainProgress>(cam); Add<levelComplitedIndication>(cam, l => l.progressTreshold = 1);
            // The level's completion circle, set to lead to ParkMap; a second Escape in the level
            // is expected to take it there.
            Add<loadLevelButton>(MakeActive("CompleteCircle", null, new Vector3(0, -8, 0)), b => b.levelName = "ParkMap");
            levelLoads++;
        });
        EngineHost.RegisterScene("ParkMap", () => MainCamera());
        EngineHost.StartScene("Level1");
        MenuBehaviour menu = Menu();
        GameObject storyBook = Make("HiddenStory", menu.gameObject); // the circle's Escape reads it
        Add<HiddenStoryBehaviour>(storyBook, h => h.fadeSquare = Make("StoryFade", storyBook));
        Activate(storyBook);
        // Looks the inactive "Asleep" child up by name because Menu returns only the
        // MenuBehaviour.
        GameObject mc = menu.gameObject, asleep = mc.transform.Find("Asleep").gameObject, tutorial = Make("HSTutorial", asleep);
        // What a new game resets: the hidden story, the expert-mode button and the music, asleep here.
        Add<Animator>(tutorial);
        Add<HSTutorialPart>(tutorial, t => t.colliderMask = Add<BoxCollider2D>(asleep));
        Animator portal = Add<Animator>(asleep, a => a.runtimeAnimatorController = new RuntimeAnimatorController());
        HiddenStoryBehaviour story = Add<HiddenStoryBehaviour>(asleep, h =>
        {
            h.hsCameraController = Add<HSCameraController>(asleep); h.hiddenStoryButton = asleep; h.tutorialPart = tutorial;
            h.hsPortalParts = Add<HSPortalParts>(asleep, p =>
            {
                p.hsBonusPageButton = Add<HSBonusPageButton>(asleep); p.animator = portal;
                p.playbackController = Add<OneFramePlaybackController>(asleep, o => o.animator = portal);
            });
        });
        Add<HiddenStoryButtonBehaviour>(asleep); Add<MusicBehaviour>(asleep);
        (GameObject on, GameObject off) = Icons(asleep);
        menu.expertModeMenuButton = Add<ExpertModeMenuButton>(asleep, e => { e.activeIcon = on; e.inactiveIcon = off; });
        // The new-game dialog sits at z -1, in front of the menu.
        GameObject dialog = Make("NewGameBox", mc, new Vector3(0, -3, -1));
        GameObject ok = Button("Ok", dialog, new Vector3(-1, 0, 0)), cancel = Button("Cancel", dialog, new Vector3(1, 0, 0));
        FadeAndColliderSwitch dialogFade = Add<FadeAndColliderSwitch>(dialog, f =>
        {
            // The dialog starts off, with both of its button colliders under its fader.
            f.isActive = false; f.objectColliders.Add(ok.GetComponent<Collider2D>()); f.objectColliders.Add(cancel.GetComponent<Collider2D>());
        });
        // Gives each menu button its type and the same shared references (menu controller, dialog,
        // hidden story, music object) and activates it.
        GameObject Item(GameObject button, MenuButtons.ButtonType type)
        {
            Add<MenuButtons>(button, b => { b.type = type; b.menuController = mc; b.newGameDialogBox = dialog; b.hiddenStoryScript = story; b.music = asleep; });
            return Activate(button);
        }
        Item(ok, MenuButtons.ButtonType.RestartGameOk); Item(cancel, MenuButtons.ButtonType.RestartGameCancel);
        // Restart and new-game buttons sit inside the menu container, so they move with it when it
        // opens and closes.
        GameObject restart = Item(Button("Restart", menu.menuContainer, new Vector3(17, 0, 0)), MenuButtons.ButtonType.RestartLevel);
        GameObject newGame = Item(Button("NewGame", menu.menuContainer, new Vector3(17, -1.5f, 0)), MenuButtons.ButtonType.RestartGame);
        Activate(dialog);
        // Lets the scene run past its start before the first tap.
        EngineHost.Run(0.6f);

        EngineHost.Tap(menu.openButton);
        Assert.True(menu.isOpen);
        // Opening slides the container from x -17 to 0, and Escape is expected to slide it back.
        Assert.Equal(0, menu.menuContainer.transform.position.x);
        EngineHost.PressKey(KeyCode.Escape);
        Assert.False(menu.isOpen);
        Assert.Equal(-17, menu.menuContainer.transform.position.x);

        EngineHost.Tap(menu.openButton);
        EngineHost.Tap(restart);
        EngineHost.Run(0.6f);
        // After a restart Level1 has been built twice and the menu still reports a level scene.
        Assert.Equal(2, levelLoads);
        Assert.Equal("level", menu.sceneType);

        EngineHost.Tap(menu.openButton); // the reloaded circle now updates after the menu's close button
        // The first Escape only closes the menu, so the level must still be Level1; the next
        // Escape goes to the map.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(1f);
        Assert.False(menu.isOpen);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(1f);
        Assert.Equal("ParkMap", SceneManager.GetActiveScene().name);

        // Sets one setting and one progress key so the new-game flow can be checked to clear
        // progress but keep settings.
        PlayerPrefs.SetInt("SoundEnabled", 1);
        PlayerPrefs.SetInt("HandCompleted", 1);
        EngineHost.Run(0.6f);
        EngineHost.Tap(menu.openButton);
        EngineHost.Tap(newGame);
        // While the dialog is up, the menu's close button collider is expected to be off; Cancel
        // turns it back on and leaves progress untouched.
        Assert.False(menu.closeButton.GetComponent<Collider2D>().enabled);
        EngineHost.Tap(cancel);
        Assert.False(dialogFade.isActive);
        Assert.True(menu.closeButton.GetComponent<Collider2D>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("HandCompleted"));

        EngineHost.Tap(newGame);
        EngineHost.Tap(ok);
        EngineHost.Run(0.6f);
        // Confirming clears HandCompleted, keeps SoundEnabled and leaves the menu reporting
        // "title".
        Assert.False(PlayerPrefs.HasKey("HandCompleted"));
        Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled"));
        Assert.Equal("title", menu.sceneType);

        // Restart and back to the map in a level whose camera keeps no level timer.
        EngineHost.RegisterScene("Level2", () => MainCamera());
        // Level2's camera carries no LevelMainProgress, unlike Level1's.
        SceneManager.LoadScene("Level2");
        GameObject back = Make("Back", mc);
        Add<HiddenStoryBackButton>(back, h => { h.hiddenStory = asleep; h.hsVisibilityRef = Add<AlphaControl>(asleep).gameObject; });
        // The hidden story gets a close button before the Map button is used.
        story.hiddenStoryCloseButton = Activate(back);
        GameObject toMap = Item(Button("Map", menu.menuContainer, new Vector3(17, 1.5f, 0)), MenuButtons.ButtonType.Map);
        EngineHost.Run(0.6f);
        EngineHost.Tap(menu.openButton);
        EngineHost.Tap(restart);
        EngineHost.Run(0.6f);
        EngineHost.Tap(menu.openButton);
        EngineHost.Tap(toMap);
        EngineHost.Run(0.6f);
        // Restart and then Map from Level2 are expected to land on ParkMap.
        Assert.Equal("ParkMap", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MusicAndSoundTogglesSaveTheirKeysFadeTheMusicAndGateButtonFeedback()
    {
        MainCamera();
        // The menu's AudioSource plays the button sounds, so its one-shot count shows how many
        // taps gave feedback.
        AudioSource buttonSounds = Menu().GetComponent<AudioSource>();
        GameObject musicToggle = Button("Music", null, new Vector3(-1, 0, 0)), soundToggle = Button("Sound", null, new Vector3(1, 0, 0));
        (GameObject musicOn, GameObject musicOff) = Icons(musicToggle);
        (GameObject soundOn, GameObject soundOff) = Icons(soundToggle);
        Add<MusicMenuButton>(musicToggle, b => { b.activeIcon = musicOn; b.inactiveIcon = musicOff; });
        Add<SoundMenuButton>(soundToggle, b => { b.activeIcon = soundOn; b.inactiveIcon = soundOff; });
        GameObject track = Make("Track");
        // The track starts at volume 0.5, the level it is expected to return to after music is
        // switched back on.
        AudioSource music = Add<AudioSource>(track, s => s.volume = 0.5f);
        Add<MusicBehaviour>(track);
        Activate(musicToggle); Activate(soundToggle); Activate(track);
        EngineHost.Step();

        EngineHost.Tap(musicToggle);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled"));
        Assert.Equal(1, buttonSounds.oneShotCount);
        // Haptics are off because HapticEnabled is not set yet, so no feedback type is recorded.
        Assert.Null(iOSHapticFeedback.lastTriggered);
        // After a second the music is expected to have faded to 0, and a second after the next tap
        // to be back at 0.5.
        EngineHost.Run(1f);
        Assert.Equal(0, music.volume);
        EngineHost.Tap(musicToggle);
        EngineHost.Run(1f);
        Assert.Equal(0.5f, music.volume);

        // With HapticEnabled set, the sound toggle's tap is expected to trigger ImpactHeavy
        // feedback as well as a one-shot.
        PlayerPrefs.SetInt("HapticEnabled", 1);
        EngineHost.Tap(soundToggle);
        Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
        Assert.Equal(2, buttonSounds.oneShotCount);
        Assert.Equal(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy, iOSHapticFeedback.lastTriggered);
        EngineHost.Run(1f);
        // Turning sound off is expected to silence the music too, even though MusicEnabled was
        // switched back on.
        Assert.Equal(0, music.volume);
    }

    [Fact]
    public void ColourBlindToggleRecoloursThisSceneAndTheNextOne()
    {
        Color blue = new Color(0, 0, 1);
        // Builds a lock whose single colour item maps white to blue for colour-blind mode; each
        // scene callback calls it so every load gets a fresh lock.
        SpriteRenderer Recoloured()
        {
            GameObject go = Make("Lock");
            SpriteRenderer sr = Add<SpriteRenderer>(go);
            AlphaControl ac = Add<AlphaControl>(go);
            Add<ColorblindColorChanger>(go, c => c.colorItems = new[] { new ColorblindColorItem(new[] { ac }, Color.white, blue, 0, false, true) });
            Activate(go);
            return sr;
        }
        SpriteRenderer levelLock = null, mapLock = null, medal = null;
        EngineHost.RegisterScene("Level1", () => { MainCamera(); levelLock = Recoloured(); });
        EngineHost.RegisterScene("ParkMap", () => { MainCamera(); mapLock = Recoloured(); medal = MapMedal("Level1Completed"); });
        // The saved result of 3 for Level1 is what the map's medal is coloured from after the
        // scene change.
        PlayerPrefs.SetInt("Level1Completed", 3);
        EngineHost.StartScene("Level1");
        MenuBehaviour menu = Menu();
        GameObject toggle = Button("ColorBlind", menu.gameObject, new Vector3(0, -2, 0));
        (GameObject on, GameObject off) = Icons(toggle);
        Add<ColorBlindModeMenuButton>(toggle, b => { b.activeIcon = on; b.inactiveIcon = off; });
        Activate(toggle);
        EngineHost.Step();

        EngineHost.Tap(toggle);
        Assert.Equal(1, PlayerPrefs.GetInt("ColorBlindMode"));
        // The toggle saves ColorBlindMode 1 and recolours the lock that already exists in this
        // scene.
        Assert.Equal(blue, levelLock.color);

        SceneManager.LoadScene("ParkMap");
        EngineHost.Step();
        // The first step after the load is expected to flag both localization parts with
        // newSceneLoaded.
        Assert.True(menu.localizationAreaScript.newSceneLoaded && menu.localizationTutorial.newSceneLoaded);
        EngineHost.Step();
        // Only after a second step are the map's lock and medal expected to show their
        // colour-blind colours.
        Assert.Equal(blue, mapLock.color);
        Assert.Equal(new Color(1f, 0.85f, 0f), medal.color);
    }

    [Fact]
    public void ExpertModeShowsTheCounterWhichTurnsGoldToSilverAndTheMapShowsTheMedal()
    {
        // Marks the info box as already shown so switching expert mode on goes straight to the
        // counter.
        PlayerPrefs.SetInt("ExpertModeInfoShown", 1);
        GameObject cam = MainCamera();
        LevelMainProgress progress = Add<LevelMainProgress>(cam);
        // The level saves its result under Level1Completed once progress reaches 1.
        Add<levelComplitedIndication>(cam, l => { l.progressTreshold = 1; l.progressKeyName = "Level1Completed"; });
        Menu();
        GameObject toggle = Button("Expert", null, new Vector3(0, -2, 0));
        (GameObject on, GameObject off) = Icons(toggle);
        Add<ExpertModeMenuButton>(toggle, b => { b.activeIcon = on; b.inactiveIcon = off; });
        // The level's move counter, hidden while expert mode is off.
        GameObject counter = Make("ExpertMode"), endMedal = Activate(Make("EndMedal", counter)), endIcon = Activate(Make("EndIcon", endMedal));
        Add<Animator>(counter, a => a.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip() } });
        Add<OneFramePlaybackController>(counter);
        TextMesh text = Add<TextMesh>(Activate(Make("Count", counter)));
        SpriteRenderer icon = Add<SpriteRenderer>(Activate(Make("Icon", counter)));
        Add<Animator>(endMedal); Add<SpriteRenderer>(endIcon);
        // Gold allows 2 moves and silver 4; the counter is expected to show moves left for gold,
        // "2" at none made and "1" after one.
        Add<ExpertMode>(counter, e => { e.goldMoves = 2; e.silverMoves = 4; e.counterText = text.gameObject; e.icon = icon.gameObject; e.endIcon = endIcon; });
        Add<ExpertModeLevelOnOff>(Activate(Make("ExpertItems")), i => i.items = new[] { counter });
        Activate(toggle);
        EngineHost.Step();

        EngineHost.Tap(toggle);
        Assert.Equal(1, PlayerPrefs.GetInt("ExpertMode"));
        EngineHost.Step();
        Assert.Equal("2", text.text);
        progress.moves = 1;
        EngineHost.Step();
        Assert.Equal("1", text.text);
        progress.moves = 2;
        EngineHost.Run(0.6f);
        // At 2 moves the counter's icon is expected to take the silver colour after a short fade.
        Assert.Equal(new Color(0.77f, 0.94f, 1f), icon.color);
        progress.moves = 3;
        // With 3 moves and an offset of 1 the level completes, and the saved result is expected to
        // be 2, the silver grade.
        progress.progressOffset = 1;
        EngineHost.Step();
        Assert.Equal(2, PlayerPrefs.GetInt("Level1Completed"));

        PlayerPrefs.SetInt("Level2Completed", 3);
        // Medals for the saved results 2 and 3 are expected to take the silver and gold colours;
        // the silver one matches the counter icon.
        SpriteRenderer silver = MapMedal("Level1Completed"), gold = MapMedal("Level2Completed");
        EngineHost.Step();
        Assert.Equal(new Color(0.77f, 0.94f, 1f), silver.color);
        Assert.Equal(new Color(1f, 0.92f, 0.45f), gold.color);
        EngineHost.Tap(toggle);
        Assert.Equal(0, PlayerPrefs.GetInt("ExpertMode"));
        // Switching expert mode off saves 0 and hides the counter again.
        Assert.False(counter.activeSelf);
    }

    [Fact]
    public void TheFirstSwitchToExpertModeShowsItsInfoBoxWhichBlocksEscapeUntilItsCloseButtonClosesIt()
    {
        // The menu is built before the scene starts.
        Menu();
        GameObject toggle = null, close = null, shade = null;
        loadLevelButton circle = null; ExitGameBox exitBox = null;
        EngineHost.RegisterScene("Level1", () =>
        {
            MainCamera();
            circle = Add<loadLevelButton>(Activate(Make("CompleteCircle")), l => l.levelName = "ParkMap");
            exitBox = Add<ExitGameBox>(Make("ExitBox")); // asleep: the info box only mutes it
            // The info box starts at x 17, off screen, with its shade and a close button placed in
            // front at z -1.
            GameObject box = Make("ExpertInfo", null, new Vector3(17, 0, 0));
            shade = Activate(Make("Shade", box));
            Add<SpriteRenderer>(shade);
            close = Activate(Button("Close", box, new Vector3(0, 0, -1)));
            boxCloseButton closeScript = Add<boxCloseButton>(close);
            Add<FadeAndColliderSwitch>(box, f => { f.isActive = false; f.fadeObjects.Add(shade); f.objectColliders.Add(close.GetComponent<Collider2D>()); });
            AboutExpertModeBox info = Add<AboutExpertModeBox>(box, a => { a.closeButton = closeScript; a.exitGameBox = exitBox; });
            toggle = Button("Expert", null, new Vector3(0, -4, 0));
            (GameObject on, GameObject off) = Icons(toggle);
            // The toggle is given the info box, so the first switch to expert mode shows it
            // because ExpertModeInfoShown is not yet saved.
            Add<ExpertModeMenuButton>(toggle, b => { b.activeIcon = on; b.inactiveIcon = off; b.aboutExpertModeBox = info; });
            Activate(box); Activate(toggle);
        });
        EngineHost.StartScene("Level1");
        EngineHost.Step();

        EngineHost.Tap(toggle);
        EngineHost.Run(1f);
        // While the box is up, the circle's Escape is expected to be disabled, the exit box muted
        // and the shade fully opaque.
        Assert.True(circle.escDisabled);
        Assert.True(exitBox.muted);
        Assert.Equal(1f, shade.GetComponent<Renderer>().material.color.a);

        EngineHost.Tap(close);
        EngineHost.Run(1f);
        Assert.False(circle.escDisabled);
        Assert.False(exitBox.muted);
        // Closing restores Escape and the exit box and saves the flag so the box is not shown
        // again.
        Assert.Equal(1, PlayerPrefs.GetInt("ExpertModeInfoShown"));
    }

    [Fact]
    public void ThePortalInfoBoxOnAMapGivesTheMapBackWhenItsCloseButtonClosesIt()
    {
        MenuBehaviour menu = Menu();
        EngineHost.RegisterScene("ParkMap", () => MainCamera());
        EngineHost.StartScene("ParkMap");
        ExitGameBox exitBox = Add<ExitGameBox>(Make("ExitBox"));
        // The portal box has the same shape as the expert info box: a faded shade and a close
        // button in front at z -1.
        GameObject box = Make("PortalInfo"), shade = Activate(Make("Shade", box)), close = Activate(Button("Close", box, new Vector3(0, 0, -1)));
        Add<SpriteRenderer>(shade); Add<Animator>(box);
        boxCloseButton closeScript = Add<boxCloseButton>(close);
        Add<FadeAndColliderSwitch>(box, f => { f.isActive = false; f.fadeObjects.Add(shade); f.objectColliders.Add(close.GetComponent<Collider2D>()); });
        // The box shares the menu's localization area, which it is expected to disable while open.
        AboutHSPortalBox info = Add<AboutHSPortalBox>(box, a => { a.closeButton = closeScript; a.exitGameBox = exitBox; a.localizationAreaScript = menu.localizationAreaScript; });
        Activate(box);
        EngineHost.Step();

        info.showBox(); // this map has no InfoAfterEnd
        EngineHost.Run(1f);
        Assert.True(menu.localizationAreaScript.disableLocalizationScript);
        EngineHost.Tap(close);
        EngineHost.Run(1f);
        Assert.False(menu.localizationAreaScript.disableLocalizationScript);
        Assert.False(exitBox.muted);
        // Closing re-enables localization, leaves the exit box unmuted and saves
        // HSPortalInfoShown.
        Assert.Equal(1, PlayerPrefs.GetInt("HSPortalInfoShown"));
    }

    [Fact]
    public void AboutOpensItsBoxAndALinkOpensItsUrl()
    {
        MainCamera();
        MenuBehaviour menu = Menu();
        GameObject box = Make("AboutBox"), about = Button("About", null, new Vector3(-1, 0, 0)), link = Button("Link", null, new Vector3(1, 0, 0));
        FadeAndColliderSwitch boxFade = Add<FadeAndColliderSwitch>(box, f => f.isActive = false);
        Add<AboutButton>(about, a =>
        {
            // The about box gets its own close button and the menu's close button; the support
            // border and label are set on the about button itself.
            a.box = box; a.closeButton = Make("AboutClose", box); a.menuCloseButton = menu.closeButton;
            a.supportBorderSR = Add<SpriteRenderer>(about); a.supportLabelTMpro = Add<TMPro.TextMeshPro>(about);
        });
        Add<OpenURLButton>(link, o => o.url = "https://example.org/support");
        Activate(about); Activate(link);
        EngineHost.Step();

        EngineHost.Tap(about);
        // Tapping About is expected to turn the box's fader on; the link's tap is expected to
        // record its address as the last opened URL.
        Assert.True(boxFade.isActive);
        EngineHost.Tap(link);
        Assert.Equal("https://example.org/support", Application.lastOpenedURL);
    }

    [Fact]
    public void EscapeOnAMapOpensTheQuitBoxWhichClosesAndQuits()
    {
        MenuBehaviour menu = Menu();
        GameObject box = null, quit = null, cancel = null;
        EngineHost.RegisterScene("ParkMap", () =>
        {
            MainCamera();
            GameObject story = Make("HiddenStory");
            Add<HiddenStoryBehaviour>(story, h => h.fadeSquare = Make("HSFade", story));
            // The quit box waits off screen at x -17 in front at z -1, with its shade faded and
            // both button colliders under its fader.
            box = Make("ExitBox", null, new Vector3(-17, 0, -1));
            Renderer shade = Add<SpriteRenderer>(Activate(Make("Shade", box)));
            quit = Activate(Button("Quit", box, new Vector3(-1, 0, 0)));
            cancel = Activate(Button("Cancel", box, new Vector3(1, 0, 0)));
            Add<FadeAndColliderSwitch>(box, f =>
            {
                f.fadeObjects.Add(shade.gameObject); f.objectColliders.Add(quit.GetComponent<Collider2D>()); f.objectColliders.Add(cancel.GetComponent<Collider2D>());
            });
            Add<ExitGameBox>(box, e => e.alphaRefRenderer = shade);
            Add<ExitGameButton>(quit);
            // Cancel closes the same box, reading the shade renderer for its alpha.
            Add<CloseSettingsButton>(cancel, c => { c.settingsBox = box; c.boxAlphaRefRenderer = shade; });
            Activate(story); Activate(box);
        });
        EngineHost.StartScene("ParkMap");
        EngineHost.Run(0.6f);
        // After the start delay the menu is expected to classify ParkMap as a map.
        Assert.Equal("map", menu.sceneType);

        EngineHost.PressKey(KeyCode.Escape);
        Assert.True(box.GetComponent<FadeAndColliderSwitch>().isActive);
        // Escape is expected to activate the box's fader and move it to x 0; Cancel returns it to
        // x -17.
        Assert.Equal(0, box.transform.position.x);
        EngineHost.Run(0.6f);
        EngineHost.Tap(cancel);
        EngineHost.Run(0.6f);
        Assert.Equal(-17, box.transform.position.x);

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.6f);
        EngineHost.Tap(quit);
        // A second Escape reopens the box, and Quit is expected to call Application.Quit.
        Assert.True(Application.quitCalled);
    }
}
