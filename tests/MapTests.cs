/*
 * Drives the map scenes through the engine host. Menu builds the persistent menu with its buttons
 * and localization parts, Button makes a collider-backed loadLevelButton, and RunUntilScene steps
 * until a named scene is active. Tests register scene builders, start or tap into scenes, and
 * check camera positions, fade states and the PlayerPrefs keys passed between scenes, such as
 * prevScene, currentMap, mapStartPoint and the level-completed keys. The order of taps, scene runs
 * and prefs set by hand decides which values each scene reads on load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests : EngineTest
{
    // The persistent menu as loadLevelButton and MapCameraController look it up; the localization parts
    // it flags on each scene load stay asleep.
    static MenuBehaviour Menu(params string[] mapKeys)
    {
        GameObject menu = Make("MenuController");
        GameObject parts = Make("Parts", menu);
        GameObject mapButton = Make("MapButton", menu), restartButton = Make("RestartButton", menu);
        Add<FadeAndColliderSwitch>(mapButton); Add<FadeAndColliderSwitch>(restartButton);
        Add<AudioSource>(menu);
        Add<MenuController>(menu);
        return Add<MenuBehaviour>(menu, m =>
        {
            m.mapKeys = mapKeys; m.mapButton = mapButton; m.restartLevelButton = restartButton;
            m.localizationAreaScript = Add<localizationArea>(parts);
            m.localizationTutorial = Add<LocalizationTutorial>(parts);
        });
    }

    static GameObject Button(string name, Vector3 position, System.Action<loadLevelButton> set)
    {
        GameObject go = Make(name, null, position);
        // The collider gives the button an area to tap.
        Add<BoxCollider2D>(go);
        Add(go, set);
        return go;
    }

    static void RunUntilScene(string name)
    {
        // Stepping stops after 300 frames even if the scene never becomes active, in which case
        // the next asserts fail. The extra step gives the new scene's objects one frame to run.
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != name; i++) EngineHost.Step();
        EngineHost.Step();
    }

    [Fact]
    public void MapTravelDragsWithinBoundsLoadsTheLevelAndRevealsThePathOnce()
    {
        GameObject menu = Menu("ParkMap").gameObject, story = Make("HiddenStory", menu); // Escape reads both
        Add<HiddenStoryBehaviour>(story, h => h.fadeSquare = Make("StoryFade", story));
        Activate(menu);
        EngineHost.RegisterScene("ParkMap", () =>
        {
            // The camera is bounded to 0 through 8 and snaps to a stop every 2 units.
            Add<MapCameraController>(MainCamera(), c => { c.min = 0; c.max = 8; c.snapToPoints = true; c.points = new float[] { 0, 2, 4, 6, 8 }; });
            GameObject icon = Button("HandIcon", new Vector3(0, 8, 0), b => b.levelName = "Hand");
            GameObject start = Make("Start", icon), end = Make("End", icon);
            Add<map_level_warp>(icon, w => { w.startState = start; w.endState = end; });
            Activate(start); Activate(end); Activate(icon);
            GameObject path = Make("HandPath");
            GameObject dot1 = Make("Dot1", path), dot2 = Make("Dot2", path);
            Add<SpriteRenderer>(dot1); Add<SpriteRenderer>(dot2);
            Add<FadeSequence>(path, f => { f.isActive = false; f.fadeObjects.Add(dot1); f.fadeObjects.Add(dot2); });
            Add<PathBehaviour>(path, p => p.key = "HandCompleted");
            Activate(dot1); Activate(dot2); Activate(path);
        });
        EngineHost.RegisterScene("Hand", () =>
        {
            MainCamera();
            Activate(Button("CompleteCircle", Vector3.zero, b => { b.levelName = "ParkMap"; b.pathName = "HandPath"; b.mapStartPoint = 2; b.mapEndPoint = 6; }));
        });
        EngineHost.StartScene("ParkMap");
        Activate(story); // it follows the camera, which the first scene brings
        Transform cam = Camera.main.transform;

        // Dragging down 300 pixels moves the camera up 1.5625. Drags far past either end clamp y
        // to 0 and to 8.
        EngineHost.Press(new Vector2(540, 400));
        EngineHost.Drag(new Vector2(540, 100));
        Assert.Equal(1.5625f, cam.position.y, 0.001f);
        EngineHost.Drag(new Vector2(540, 1900));
        Assert.Equal(0f, cam.position.y);
        EngineHost.Drag(new Vector2(540, -1400));
        Assert.Equal(8f, cam.position.y);
        EngineHost.Release();

        EngineHost.Tap(GameObject.Find("HandIcon"));
        // Tapping starts the load, but the active scene changes only over later steps.
        Assert.Equal("ParkMap", SceneManager.GetActiveScene().name);
        RunUntilScene("Hand");
        Assert.Equal("ParkMap", PlayerPrefs.GetString("prevScene"));
        // prevMapCamPos keeps the camera's y at the moment the map was left, here 8.
        Assert.Equal(8f, PlayerPrefs.GetFloat("prevMapCamPos"));

        PlayerPrefs.SetInt("HandCompleted", 1); // as the level's completion saves it
        loadLevelButton circle = GameObject.Find("CompleteCircle").GetComponent<loadLevelButton>();
        circle.escDisabled = true; // as AboutExpertModeBox sets it while its box is open
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(1f);
        // With escDisabled set, Escape starts no fade.
        Assert.False(Camera.main.GetComponent<levelFadeIn>().isActive);
        circle.escDisabled = false;
        EngineHost.PressKey(KeyCode.Escape); // back to the map, as the circle's tap does
        RunUntilScene("ParkMap");
        Assert.Equal("ParkMap", PlayerPrefs.GetString("currentMap"));
        Assert.Equal(1, PlayerPrefs.GetInt("ParkMapReached"));
        Assert.Equal(0, PlayerPrefs.GetInt("changePathBool"));
        cam = Camera.main.transform;
        // Back on the map, the camera starts near the circle's mapStartPoint 2 and moves toward
        // its mapEndPoint 6.
        Assert.InRange(cam.position.y, 2f, 2.5f);
        FadeSequence path = GameObject.Find("HandPath").GetComponent<FadeSequence>();
        SpriteRenderer dot1 = path.fadeObjects[0].GetComponent<SpriteRenderer>(), dot2 = path.fadeObjects[1].GetComponent<SpriteRenderer>();
        EngineHost.Run(0.25f);
        Assert.True(dot1.color.a > 0f && dot2.color.a == 0f); // one dot after the other
        EngineHost.Run(5f);
        Assert.Equal(6f, cam.position.y);
        // Once the move is done the flag is cleared, and a fresh start of the map leaves the
        // path's sequence off, so the reveal runs once.
        Assert.Equal(0, PlayerPrefs.GetInt("moveMapOnStart"));
        Assert.Equal(1f, dot2.color.a);

        EngineHost.StartScene("ParkMap");
        Assert.False(GameObject.Find("HandPath").GetComponent<FadeSequence>().sequence);
    }

    [Fact]
    public void PathFadesFollowTheirStateAndTheMapDragsWithoutStops()
    {
        Add<MapCameraController>(MainCamera()); // snapping off, no stops
        GameObject path = Make("Path"), dot1 = Make("Dot1", path), dot2 = Make("Dot2", path);
        SpriteRenderer sr1 = Add<SpriteRenderer>(dot1), sr2 = Add<SpriteRenderer>(dot2);
        // reverse is set and speed is 0 for this path's fade.
        FadeSequence fader = Add<FadeSequence>(path, f => { f.fadeObjects.Add(dot1); f.fadeObjects.Add(dot2); f.reverse = true; f.speed = 0; });
        Activate(dot1); Activate(dot2); Activate(path);
        Frames(2);
        Assert.Equal((1f, 1f), (sr1.color.a, sr2.color.a)); // active from the start: they stay
        fader.isActive = false;
        Frames(2);
        // Turning isActive off hides both dots within two frames, even at speed 0.
        Assert.Equal((0f, 0f), (sr1.color.a, sr2.color.a));

        EngineHost.Press(new Vector2(540, 400));
        EngineHost.Drag(new Vector2(540, 100));
        EngineHost.Release();
        // The same 300-pixel drag moves the camera 1.5625 without snapping.
        Assert.Equal(1.5625f, Camera.main.transform.position.y, 0.001f);
    }

    [Fact]
    public void BonusPortalSavesTheReturnPointAndTheWayOutLoadsIt()
    {
        EngineHost.RegisterScene("ParkMap", () =>
            Add<MapCameraController>(MainCamera(), c => { c.max = 8; c.snapToPoints = true; c.points = new float[] { 0, 4, 8 }; }));
        EngineHost.RegisterScene("BonusMap", () =>
        {
            MainCamera();
            GameObject way = Button("OutButton", new Vector3(0, -3, 0), b => { });
            Add<BonusMapOutMapButton>(way, o => o.mapsIcons = new[] { Make("ParkIcon", way), Make("BonusIcon", way) });
            Activate(way);
        });
        PlayerPrefs.SetString("currentMap", "ParkMap"); // as the arrival on the park map left them
        PlayerPrefs.SetFloat("mapStartPoint", 4);
        EngineHost.StartScene("ParkMap");
        // The portal and the story's back button live in the persistent hidden story, beside the menu.
        MenuBehaviour menu = Menu("ParkMap", "BonusMap");
        GameObject root = menu.gameObject;
        GameObject story = Make("HiddenStory", root), circle = Make("BackCircle", story), visibility = Make("Visibility", story);
        Add<Animator>(circle);
        Add<HiddenStoryBehaviour>(story, h => { h.backCircle = circle; h.hsCameraController = Add<HSCameraController>(story); });
        Add<AlphaControl>(visibility, a => a.renderAlpha = 1);
        GameObject storyButton = Make("StoryButton", root);
        menu.openButton = Make("OpenButton", root); menu.closeButton = Make("CloseButton", root);
        Add<FadeAndColliderSwitch>(menu.openButton); Add<FadeAndColliderSwitch>(storyButton); Add<BoxCollider2D>(menu.closeButton);
        menu.collidersMask = Add<BoxCollider2D>(Make("Mask", root));
        GameObject back = Make("BackButton", root);
        HiddenStoryBackButton backButton = Add<HiddenStoryBackButton>(back, b => { b.hiddenStory = story; b.hsVisibilityRef = visibility; b.hiddenStoryButton = storyButton; });
        GameObject portal = Make("Portal", root, new Vector3(3, 4, 0));
        Add<BoxCollider2D>(portal);
        BonusMapButton portalButton = Add<BonusMapButton>(portal, b =>
        {
            b.hiddenStoryBackButton = backButton; b.mapsIcons = new[] { Make("ParkIcon", portal), Make("BonusIcon", portal) };
        });
        Activate(back); Activate(portal); Activate(root);
        EngineHost.Step();
        // The camera starts at mapStartPoint 4.
        Assert.Equal(4f, Camera.main.transform.position.y);

        EngineHost.Tap(portal);
        RunUntilScene("BonusMap");
        Assert.Equal("ParkMap", PlayerPrefs.GetString("portalOutMap"));
        Assert.Equal(4f, PlayerPrefs.GetFloat("outMapStartPoint"));
        Assert.Equal("BonusMap", PlayerPrefs.GetString("currentMap"));
        Assert.Equal(1, PlayerPrefs.GetInt("BonusMapReached"));
        Assert.False(portalButton.bonusMapButtonMode);
        Assert.True(portalButton.mapsIcons[0].activeSelf); // the way back shows the park map

        // mapStartPoint is reset to 0, so the camera's return to 4 shows the way out uses the
        // saved outMapStartPoint instead.
        PlayerPrefs.SetFloat("mapStartPoint", 0);
        EngineHost.Tap(GameObject.Find("OutButton"));
        RunUntilScene("ParkMap");
        Assert.Equal("ParkMap", PlayerPrefs.GetString("currentMap"));
        // Back on the park map the portal is in bonus-map mode again.
        Assert.True(portalButton.bonusMapButtonMode);
        EngineHost.Run(1f);
        Assert.Equal(4f, Camera.main.transform.position.y);
    }

    [Fact]
    public void MapProgressFollowsHandPuzzleAndGateKeys()
    {
        MainCamera();
        GameObject gate = Make("HandGateWrap");
        GameObject start = Make("Start", gate), end = Make("End", gate);
        loadLevelButton gateButton = Add<loadLevelButton>(gate);
        Add<map_level_warp>(gate, w => { w.startState = start; w.endState = end; });
        GameObject universePath = Make("UniversePath"), handPath = Make("HandPath"), brainFader = Make("BrainFader");
        FadeAndColliderSwitch universe = Add<FadeAndColliderSwitch>(universePath);
        FadeSequence hand = Add<FadeSequence>(handPath);
        FadeAndColliderSwitch brain = Add<FadeAndColliderSwitch>(brainFader);
        GameObject map = Make("Map");
        Add<MapGlobal>(map, m => { m.HandGateWrap = gate; m.universePath = universePath; m.handPath = handPath; });
        Add<BrainLevelMap>(map, b => { b.firstKeyName = "HandCompleted"; b.secondKeyName = "PuzzleCompleted"; b.unlockLevelFader = brain; });
        GameObject firstBird = Make("FirstBird", map), lastBird = Make("LastBird", map);
        Add<BirdLevelsOnMap>(map, b => { b.firstBird = firstBird; b.lastBird = lastBird; });
        foreach (GameObject go in new[] { start, end, gate, universePath, handPath, brainFader, map }) Activate(go);

        // With no keys set, the gate shows its start state and the brain fader stays off.
        Frames(2);
        Assert.True(start.activeSelf && !end.activeSelf);
        Assert.False(brain.isActive);

        // With the hand key set, the gate shows its end state and the hand path is active.
        PlayerPrefs.SetInt("HandCompleted", 1);
        Frames(2);
        Assert.True(end.activeSelf && !start.activeSelf);
        Assert.True(hand.isActive);
        Assert.False(brain.isActive);

        // With the puzzle key set as well, the gate goes back to start and the hand path turns
        // off. The universe path blinks down to alpha 0.4, and the brain level unlocks.
        PlayerPrefs.SetInt("PuzzleCompleted", 1);
        Frames(2);
        Assert.True(start.activeSelf && !end.activeSelf);
        Assert.False(hand.isActive);
        Assert.True(universe.blink);
        Assert.Equal(0.4f, universe.minAlpha);
        Assert.True(brain.isActive);

        // The gate key sets the gate's end state again and marks its second end completed.
        PlayerPrefs.SetInt("GateCompleted", 1);
        Frames(2);
        Assert.True(end.activeSelf && !start.activeSelf);
        Assert.True(gateButton.secondEndCompleted);
        Assert.True(firstBird.activeSelf && !lastBird.activeSelf); // only EndReached shows the last bird
    }
}
