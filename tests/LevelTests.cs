/*
 * Drives level components through a simulated engine host. The static builders assemble the level
 * camera, animated items, swipe stacks and turnable wheels, handing each component's settings to
 * Add. Each test then activates the objects, steps frames, feeds presses, drags and releases, and
 * asserts on animation progress, current items, move counts, analytics and saved preferences. At
 * and Turn share one geometry: points on a radius-2 circle around the world origin, measured
 * clockwise from the top and projected through Camera.main. A camera from LevelCamera must
 * therefore exist before any turn.
 */
using UnityEngine;
using Xunit;

public class LevelTests : EngineTest
{
    // The level camera: fade, progress and completion, as every level has them.
    static GameObject LevelCamera(int progressTreshold, string progressKeyName = "HandCompleted")
    {
        GameObject cam = MainCamera();
        Add<LevelMainProgress>(cam);
        // The completion test passes an empty key name and still expects HandCompleted to be
        // saved.
        Add<levelComplitedIndication>(cam, l => { l.progressTreshold = progressTreshold; l.progressKeyName = progressKeyName; });
        return cam;
    }

    // An animated item whose clip a stack or a wheel scrubs.
    static swipeObjectAnimation Item(string name, GameObject parent, bool isGoal)
    {
        GameObject go = Make(name, parent);
        Add<Animator>(go);
        swipeObjectAnimation item = Add<swipeObjectAnimation>(go, s => s.isGoal = isGoal);
        Activate(go);
        return item;
    }

    static SwipeStackNewBehaviour Stack(string name, Vector3 position, params bool[] goals)
    {
        // The stack object is left inactive so callers can add a collider or set flags such as
        // delAfterStep before activating it, while its items are activated as they are made.
        GameObject go = Make(name, null, position);
        // The background is a child named after the stack plus Back.
        SwipeStackNewBehaviour stack = Add<SwipeStackNewBehaviour>(go, s => s.backgroundObject = Make(name + "Back", go));
        for (int i = 0; i < goals.Length; i++) stack.items.Add(Item(name + i, go, goals[i]).gameObject);
        return stack;
    }

    // A wheel turned by CircularObjectController: one turn of the finger is one turn of the clip.
    static CircularAnimation Wheel(string name, params float[] anchors)
    {
        GameObject go = Make(name);
        Add<CircleCollider2D>(go, c => c.radius = 2.5f);
        Add<Animator>(go);
        Add<AudioSource>(go);
        CircularAnimation wheel = Add<CircularAnimation>(go, a => { a.anchors.AddRange(anchors); a.wheelClickSound = new AudioClip(); });
        // With this multiplier a 45 degree finger turn gives animationProgress 0.125 and 80
        // degrees gives 0.2222, as the wheel tests assert.
        Add<CircularObjectController>(go, c => c.mouseMultiplier = 50f / 360f);
        return wheel;
    }

    /// <summary>
    /// x is r·sin and y is r·cos, so At(0) is (0, 2) and At(90) is (2, 0) in world space. The point
    /// is then turned into screen coordinates.
    /// </summary>
    static Vector2 At(float degrees, float radius = 2f) =>
        Camera.main.WorldToScreenPoint(new Vector3(radius * System.MathF.Sin(degrees * System.MathF.PI / 180), radius * System.MathF.Cos(degrees * System.MathF.PI / 180), 0));

    // Presses at the top of the pivot and turns the finger clockwise through the given angles, holding
    // each for a frame.
    static void Turn(params float[] degrees)
    {
        EngineHost.Press(At(0));
        // The pointer stays pressed afterwards. Callers Release at once for a flick, or Run first
        // for a slow turn, or drag on themselves.
        foreach (float d in degrees) { EngineHost.Drag(At(d)); EngineHost.Drag(At(d)); }
    }

    [Fact]
    public void SwipeAcrossAStackBringsTheNextItemToItsStopAndCountsProgressAndAMove()
    {
        // Threshold 2 with one goal, the middle item of three.
        GameObject cam = LevelCamera(2);
        SwipeStackNewBehaviour stack = Stack("Stack", Vector3.zero, false, true, false);
        stack.gameObject.AddComponent<CircleCollider2D>().radius = 2.5f;
        Activate(stack.gameObject);
        EngineHost.Step();
        LevelMainProgress progress = cam.GetComponent<LevelMainProgress>();
        Assert.Equal(0f, progress.levelProgress);

        Turn(45);
        EngineHost.Release();
        EngineHost.Run(1f);

        Assert.Same(stack.items[1], stack.currentItem);
        // The new current item rests at 0.5, the stop that goal items are checked against.
        Assert.Equal(0.5f, stack.items[1].GetComponent<Animator>().normalizedTime);
        Assert.Equal(0, stack.items[1].GetComponent<Animator>().stateHash); // no clip name: the current state plays
        // The item that was left has its progress back at 0.
        Assert.Equal(0f, stack.items[0].GetComponent<swipeObjectAnimation>().animationProgress);
        // One goal at its stop gives levelProgress 1, and the swipe counts one move.
        Assert.Equal(1f, progress.levelProgress);
        Assert.Equal(1, progress.moves);

        Turn(45, 90); // a drag after the flick past the start of the clip steps on at once
        Assert.Same(stack.items[2], stack.currentItem);
    }

    [Fact]
    public void AFlickRoundAStackThatDropsItsItemAfterAStepKeepsTheIndexInTheList()
    {
        LevelCamera(2);
        SwipeStackNewBehaviour stack = Stack("Stack", Vector3.zero, false, false);
        // With delAfterStep an item leaves items after a step, so the index must stay inside the
        // shrunk list.
        stack.delAfterStep = true;
        stack.gameObject.AddComponent<CircleCollider2D>().radius = 2.5f;
        Activate(stack.gameObject);
        EngineHost.Step();

        Turn(45, 90, 135, 180, 225, 270); // steps to the second item and round to the first
        EngineHost.Release();

        Assert.Single(stack.items);
        Assert.Equal(0, stack.currentItemIndex);
    }

    [Fact]
    public void ALinkedSwipeStackFollowsTheDragFromItsOwnItemAndStepsWithTheClickedStack()
    {
        LevelCamera(2);
        SwipeStack clicked = Add<SwipeStack>(Make("Clicked")); // no background, as animateBackground is off
        // startAnimPosition 0.3 is where the linked stack's items start, the base from which its
        // drag progress is taken.
        SwipeStack linked = Add<SwipeStack>(Make("Linked", null, new Vector3(6, 0, 0)), s => s.startAnimPosition = 0.3f);
        foreach (SwipeStack s in new[] { clicked, linked })
            for (int i = 0; i < 3; i++) s.items.Add(Item(s.name + i, s.gameObject, false).gameObject);
        clicked.gameObject.AddComponent<CircleCollider2D>().radius = 2.5f;
        // linkedObjects and reverseMove are matched by index, so each linked object needs a flag.
        // False keeps the linked stack moving with the drag.
        clicked.linkedObjects.Add(linked.gameObject); clicked.reverseMove.Add(false);
        Activate(clicked.gameObject); Activate(linked.gameObject);
        EngineHost.Step();

        Turn(45);
        Assert.Equal(0.1875f, linked.currentChildScript.animationProgress); // 0.3 less 18 / 160
        EngineHost.Release(); // a flick: both step on
        Turn(45); // a flick while the new items still play: both only play on
        EngineHost.Release();

        // Both stacks end on their second item, not the third, because the second flick only
        // played on.
        Assert.Same(clicked.items[1], clicked.currentItem);
        Assert.Same(linked.items[1], linked.currentItem);
    }

    [Fact]
    public void DraggingAHandleSnapsToTheNearestStopClicksAndLightsTheAlignedLock()
    {
        // Sound and haptics are switched on so the click sound and the haptic type are recorded.
        PlayerPrefs.SetInt("SoundEnabled", 1);
        PlayerPrefs.SetInt("HapticEnabled", 1);
        GameObject cam = LevelCamera(2);
        CircularAnimation wheel = Wheel("Handle", 0f, 0.25f, 0.5f, 0.75f, 1f);
        GameObject line = Make("Line"), remote = Make("Remote");
        Add<SpriteRenderer>(line);
        Collider2D remoteCollider = Add<BoxCollider2D>(remote, c => c.enabled = false);
        // The aligned lock starts with the line at alpha 0.4 and the remote collider off, and
        // lighting it should raise both.
        Add<CircularLock>(wheel.gameObject, l => { l.fadeLine = line; l.remoteCollider = remoteCollider; l.progressEndPoint = 0.5f; });
        Activate(line); Activate(remote); Activate(wheel.gameObject);
        EngineHost.Step();
        Assert.Equal(0.4f, line.GetComponent<Renderer>().material.color.a);
        Assert.False(remoteCollider.enabled);

        Turn(80);
        // 80 / 360 is 0.2222, and the click plays while the finger is still down.
        Assert.Equal(0.2222f, wheel.animationProgress);
        Assert.Same(wheel.wheelClickSound, wheel.GetComponent<AudioSource>().lastOneShot);
        EngineHost.Run(0.4f); // a slow turn, not a flick
        EngineHost.Release();
        EngineHost.Run(1f);

        // 0.2222 lies 0.0278 from the 0.25 stop and 0.2222 from 0, so the slow release settles on
        // 0.25 and counts one move.
        Assert.Equal(0.25f, wheel.animationProgress);
        Assert.Equal(iOSHapticFeedback.iOSFeedbackType.ImpactLight, iOSHapticFeedback.lastTriggered);
        Assert.Equal(1, cam.GetComponent<LevelMainProgress>().moves);
        Assert.Equal(1f, line.GetComponent<Renderer>().material.color.a);
        Assert.True(remoteCollider.enabled);
    }

    [Theory]
    [InlineData(2, 0.75f, 45f)] // a quick eighth of a turn from the middle stop
    [InlineData(0, 0.5f, 45f, 93.6f)] // a quick turn just past the first stop, to 0.26: on from the stop it passed
    public void AFlickTurnsTheWheelOnToTheNextStopInItsDirection(int startAnchor, float stop, params float[] degrees)
    {
        LevelCamera(2);
        CircularAnimation wheel = Wheel("Handle", 0f, 0.25f, 0.5f, 0.75f, 1f);
        wheel.startAnchor = startAnchor;
        Activate(wheel.gameObject);
        EngineHost.Step();

        // First case: anchor 2 is 0.5, and 45 degrees adds 0.125 to reach 0.625, so the flick goes
        // on to 0.75 rather than back to 0.5. Second case: 93.6 / 360 is 0.26, just past the 0.25
        // stop, so the flick goes on to 0.5.
        Turn(degrees);
        EngineHost.Release();
        EngineHost.Run(1f);

        Assert.Equal(stop, wheel.animationProgress);
    }

    [Fact]
    public void LinkedWheelsAfterAReversedOneStillTurnWithTheDrag()
    {
        LevelCamera(2);
        CircularAnimation wheel = Wheel("Handle", 0f, 0.25f, 0.5f, 0.75f, 1f);
        CircularAnimation reversed = Wheel("Reversed", 0f, 0.25f, 0.5f, 0.75f, 1f), linked = Wheel("Linked", 0f, 0.25f, 0.5f, 0.75f, 1f);
        reversed.transform.position = new Vector3(6, 0, 0);
        linked.transform.position = new Vector3(-6, 0, 0);
        CircularObjectController handle = wheel.GetComponent<CircularObjectController>();
        handle.linkedObjects.AddRange(new[] { reversed.gameObject, linked.gameObject });
        // The reversed wheel gets true and the other linked wheel false, index for index with
        // linkedObjects.
        handle.reverseMove.AddRange(new[] { true, false });
        Activate(reversed.gameObject); Activate(linked.gameObject); Activate(wheel.gameObject);
        EngineHost.Step();

        Turn(45);

        Assert.Equal(0.125f, wheel.animationProgress);
        // 0.875 is 0.125 back from the end of the clip: the reversed wheel runs the other way from
        // 0, while the wheel listed after it still follows the drag.
        Assert.Equal(0.875f, reversed.animationProgress);
        Assert.Equal(0.125f, linked.animationProgress);
    }

    [Fact]
    public void TurningABridgeWheelAQuarterSwapsTheItemsOfItsStacks()
    {
        LevelCamera(2);
        SwipeStackNewBehaviour first = Stack("Left", new Vector3(-4, 0, 0), false, false);
        SwipeStackNewBehaviour second = Stack("Right", new Vector3(4, 0, 0), false, false);
        GameObject leftItem = first.items[0], rightItem = second.items[0];
        CircularAnimation wheel = Wheel("Wheel", 0f, 0.25f, 0.5f, 0.75f, 1f);
        Add<BridgeBehaviour>(wheel.gameObject, b =>
        {
            b.firstStack = first.gameObject; b.secondStack = second.gameObject;
            // Suffixes are appended to an item's name. The left item plays Left0_toR while the
            // wheel turns, and after the swap it takes the right stack's swipe suffix.
            b.swipeAnimSuffix = new[] { "_swipeL", "_swipeR" }; b.changeAnimSuffix = new[] { "_toR", "_toL" };
        });
        Activate(first.gameObject); Activate(second.gameObject); Activate(wheel.gameObject);
        EngineHost.Step();

        Turn(45);
        // 45 degrees is half of the quarter between stops, so the change clip is half played.
        Assert.Equal("Left0_toR", leftItem.GetComponent<swipeObjectAnimation>().clipName);
        Assert.Equal(0.5f, leftItem.GetComponent<swipeObjectAnimation>().animationProgress);
        // Dragging on to 90 degrees completes the quarter turn, and the release swaps the items
        // between the stacks.
        EngineHost.Drag(At(90)); EngineHost.Drag(At(90));
        EngineHost.Release();

        Assert.Same(rightItem, first.currentItem);
        Assert.Same(leftItem, second.currentItem);
        Assert.Same(rightItem, first.items[0]);
        Assert.Equal("Left0_swipeR", leftItem.GetComponent<swipeObjectAnimation>().clipName);
    }

    [Fact]
    public void ReachingTheThresholdCompletesTheLevelSavesItsKeyAndSendsItsTime()
    {
        Add<MenuBehaviour>(Activate(Make("MenuController")));
        GameObject cam = LevelCamera(3, "");
        GameObject circle = Make("CompleteCircle", null, new Vector3(0, 6, 0));
        BoxCollider2D circleCollider = Add<BoxCollider2D>(circle);
        FadeAndColliderSwitch circleSwitch = Add<FadeAndColliderSwitch>(circle, f => { f.isActive = false; f.objectColliders.Add(circleCollider); });
        loadLevelButton circleButton = Add<loadLevelButton>(circle, b => b.levelName = "ParkMap");
        CircularAnimation modificator = Wheel("Modificator", 0f, 0.5f, 1f);
        modificator.startAnchor = 1; // its lowering position: one goal fewer
        // The modificator wheel at anchor 1 lowers the threshold from 3 to 2 and sets the circle's
        // pathName to HandPath, as the asserts below check.
        Add<DoubleLevelKeyModificator>(cam, d => { d.modificator = modificator.gameObject; d.completeCircle = circleButton; d.progressTreshold = 3; });
        Activate(circle); Activate(modificator.gameObject);
        GameObject goals = Activate(Make("Goals"));
        swipeObjectAnimation first = Item("Goal1", goals, true), second = Item("Goal2", goals, true);
        // Two seconds pass before completion, which is the levelTime sent later.
        EngineHost.Run(2f);
        levelComplitedIndication completion = cam.GetComponent<levelComplitedIndication>();
        Assert.Equal(2, completion.progressTreshold);
        Assert.Equal("HandPath", circleButton.pathName);

        first.animationProgress = 0.5f; // each goal swiped to its stop, as the stacks leave them
        EngineHost.Step();
        // One goal at its stop is below the lowered threshold of 2.
        Assert.False(completion.levelCompleted);
        Assert.False(circleSwitch.isActive);
        second.animationProgress = 0.5f;
        EngineHost.Step();

        Assert.True(completion.levelCompleted);
        Assert.True(circleSwitch.isActive);
        Assert.Equal(1, PlayerPrefs.GetInt("HandCompleted"));
        EngineHost.Step();
        // The analytics event goes out one step after completion, once.
        var sent = Assert.Single(UnityEngine.Analytics.AnalyticsEvent.sent);
        Assert.Equal("level_complete:Hand", sent.name);
        Assert.Equal(2, sent.parameters["levelTime"]);
        // Completion holds even when a goal leaves its stop afterwards.
        second.animationProgress = 0f;
        EngineHost.Step();
        Assert.True(completion.levelCompleted);

        // The map scene must be registered for the circle's tap to load it.
        EngineHost.RegisterScene("ParkMap", () => { });
        EngineHost.Tap(circle);
        EngineHost.Run(1f);
        Assert.Equal("ParkMap", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(5, 3)]
    [InlineData(8, 2)]
    [InlineData(9, 1)]
    public void TheExpertResultIsGoldUpToGoldMovesAndSilverUpToSilverMoves(int moves, int saved)
    {
        PlayerPrefs.SetInt("ExpertMode", 1);
        GameObject cam = LevelCamera(1);
        GameObject counter = Make("Counter"), icon = Make("Icon"), endParent = Make("EndParent"), endIcon = Make("EndIcon", endParent);
        Add<TextMesh>(counter); Add<SpriteRenderer>(icon); Add<SpriteRenderer>(endIcon); Add<Animator>(endParent);
        GameObject expert = Make("ExpertMode");
        // The expert object's animator gets a controller with one clip before
        // OneFramePlaybackController is added beside it.
        Add<Animator>(expert, a => { a.runtimeAnimatorController = new RuntimeAnimatorController(); a.runtimeAnimatorController.animationClips = new[] { new AnimationClip() }; });
        Add<OneFramePlaybackController>(expert);
        Add<ExpertMode>(expert, e => { e.goldMoves = 5; e.silverMoves = 8; e.counterText = counter; e.icon = icon; e.endIcon = endIcon; });
        foreach (GameObject go in new[] { counter, icon, endIcon, endParent, expert }) Activate(go);
        swipeObjectAnimation goal = Item("Goal", Activate(Make("Goals")), true);
        EngineHost.Step();

        // With goldMoves 5 and silverMoves 8, 5 moves saves 3, 8 moves saves 2, and 9 moves, past
        // silver, saves 1.
        cam.GetComponent<LevelMainProgress>().moves = moves; // as the swipes counted them
        goal.animationProgress = 0.5f;
        EngineHost.Step();

        Assert.Equal(saved, PlayerPrefs.GetInt("HandCompleted"));
    }
}
