/*
 * Each test builds one level's scene from bare GameObjects, drives that level's controller script
 * through the hosted engine loop, and checks what the script switched on, faded, saved, reported
 * or loaded. The static helpers build the recurring pieces: fade switches, alpha-controlled lines,
 * a main camera carrying LevelMainProgress, still progress parts, wheels, the persistent English
 * menu and the tutorial scene. Progress is set by hand, either through localLevelProgress on still
 * parts or through animationProgress on wheels. Frames are then stepped or run so the level
 * scripts react. PlayerPrefs keys are set before the scene is built, so they are already in place
 * when the built scripts first run.
 */
using LeTai.Asset.TranslucentImage;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SpecialLevelTests : EngineTest
{

    /// <summary>
    /// Unity's GameObject truth test skips a null faded object, so fadeObjects stays as the
    /// component left it. Otherwise it gets exactly one entry, which later setup reads back as
    /// fadeObjects[0].
    /// </summary>
    static FadeAndColliderSwitch Switch(GameObject go, bool active, GameObject faded = null) =>
        Add<FadeAndColliderSwitch>(go, f => { f.isActive = active; if (faded) f.fadeObjects.Add(faded); });

    /// <summary>
    /// The same switch as above, placed on a fresh object made by MakeActive under the stack's
    /// name. Tests use it for stacks, texts and icons whose only role here is to be switched on or
    /// off.
    /// </summary>
    static FadeAndColliderSwitch Stack(string name, bool active, GameObject faded = null) => Switch(MakeActive(name), active, faded);

    /// <summary>
    /// Both components are added before Activate, so the SpriteRenderer and AlphaControl exist
    /// together when the object comes alive. Tests later read renderAlpha and relativeAlpha from
    /// the returned AlphaControl.
    /// </summary>
    static AlphaControl Line(string name)
    {
        GameObject go = Make(name);
        Add<SpriteRenderer>(go);
        AlphaControl alpha = Add<AlphaControl>(go);
        Activate(go);
        return alpha;
    }

    /// <summary>
    /// The returned camera is where every test adds its level script. It is also the holder of the
    /// progressObjects list that Parts, Tutorial and the tests fill.
    /// </summary>
    static GameObject Level() { GameObject cam = MainCamera(); Add<LevelMainProgress>(cam); return cam; }

    // A level part at rest: its clip is still, so its share of progress is what the test sets.
    static swipeObjectAnimation[] Parts(GameObject cam, int count) => Enumerable.Range(0, count).Select(i =>
    {
        GameObject go = Make("Part");
        swipeObjectAnimation part = Add<swipeObjectAnimation>(go, a => a.enabled = false);
        // Activate hands back the object it activated, so the part is registered and brought to
        // life in one expression.
        cam.GetComponent<LevelMainProgress>().progressObjects.Add(Activate(go));
        return part;
    }).ToArray();

    static void Progress(swipeObjectAnimation[] parts, int done)
    {
        // Only the first done parts count as finished. For example, Progress(parts, 2) on four
        // parts gives 1, 1, 0, 0, so with only these parts registered the total progress is 2.
        for (int i = 0; i < parts.Length; i++) parts[i].localLevelProgress = i < done ? 1 : 0;
    }

    // A wheel's clip: at rest on 0.5 it is a goal met (1), on 0 not (0).
    static CircularAnimation Wheel(GameObject go)
    {
        Add<Animator>(go);
        // The three anchors with progressEndPoint 1 make 0.5 the resting point that counts as one
        // unit. The tests set animationProgress to 0.5 to mark a wheel's goal as met.
        return Add<CircularAnimation>(go, c => { c.anchors.AddRange(new[] { 0f, 0.5f, 1f }); c.progressEndPoint = 1; });
    }

    // The persistent menu after its language menu chose English (job 3 runs that): the translate area and its tutorial are off.
    static MenuBehaviour EnglishMenu()
    {
        GameObject menu = Make("MenuController");
        // The component is disabled so it makes no choice of its own. The English text it would
        // have chosen is set straight into localizationTextSourceFile instead.
        LanguageMenu languages = Add<LanguageMenu>(menu, l => { l.enabled = false; l.localizationTextSourceFile = Resources.Load("Localization/EN/EN") as TextAsset; });
        GameObject area = Make("LocalizationArea"), tutorial = Make("LocalizationTutorial"), box = Make("Box", tutorial);
        Add<BoxCollider2D>(area);
        Add<SpriteRenderer>(box);
        // The tutorial's switch starts active with the box as its fade object, so it has something
        // to fade out when the menu turns the tutorial off.
        FadeAndColliderSwitch boxFade = Switch(tutorial, true, box);
        Add<AudioSource>(menu);
        // All of the menu's references are filled in inside the Add callback. This way they are
        // set before Activate(menu) brings the MenuBehaviour to life.
        MenuBehaviour script = Add<MenuBehaviour>(menu, m => { m.languageMenu = languages; m.localizationAreaScript = Add<localizationArea>(area);
            m.localizationTutorial = Add<LocalizationTutorial>(tutorial, t => t.thisFACS = boxFade); });
        Activate(menu);
        return script;
    }

    // The tutorial scene: the camera's TutorialLevel, the hint arrows, the end text and the swipe line.
    static (TutorialLevel level, swipeProgressLine line, GameObject text) Tutorial()
    {
        GameObject arrows = Make("Arrows"), text = Make("TutorialText"), back = Make("Background"), line = Make("Line");
        Add<Animator>(arrows);
        MakeActive("HideSquare", arrows);
        Add<Animator>(text);
        Add<TextAnimation>(text, t => { t.amountOfFrames = 30; t.steps = 5; });
        Add<TutorialText>(text, t => t.level = "FirstBird");
        // The Background object needs an Animator, an AudioSource and a swipeObjectAnimation
        // because the swipe line scrubs it. Its starting 0.5 is the base the first test adds drag
        // progress to.
        Add<Animator>(back); Add<AudioSource>(back); Add<swipeObjectAnimation>(back, a => a.animationProgress = 0.5f); // its clip rests mid-way
        // The 20 by 20 collider gives the line a hit area that the first test's press and drag
        // fall inside.
        Add<BoxCollider2D>(line, c => c.size = new Vector2(20, 20));
        // The line starts switched off. The first test expects the tutorial to have turned it on
        // after its opening 0.6 s run.
        Switch(line, false);
        // dragSpeed 10 is the factor traced in the first test: a finger offset of 0.1125 units
        // becomes 1.125 progress. maxProgress 5 is the cap, and the full drag to 1080 px lands
        // exactly on it.
        swipeProgressLine swipe = Add<swipeProgressLine>(line, l => { l.background = back; l.maxProgress = 5; l.dragSpeed = 10; l.mouseMaxOffset = 1; });
        foreach (GameObject go in new[] { arrows, text, back, line }) Activate(go);
        GameObject cam = Level();
        // The line is the level's only progress object, so the level's progress is the line's own.
        cam.GetComponent<LevelMainProgress>().progressObjects.Add(line);
        TutorialLevel level = Add<TutorialLevel>(cam, t => t.line = line);
        // Both scenes register empty builders. Their loads can then be seen only through the
        // active scene's name.
        EngineHost.RegisterScene("FirstBird", () => { });
        EngineHost.RegisterScene("Title", () => { });
        return (level, swipe, text);
    }

    [Fact]
    public void TutorialLineFollowsTheDragItsHintFollowsTheStepsAndTheEndTextLoadsTheNextLevel()
    {
        // The German language key is set before the tutorial is built, so every text checked below
        // comes from the German resource.
        PlayerPrefs.SetString("language", "DE");
        var (level, line, text) = Tutorial();
        Add<TranslucentImageSource>(Camera.main.gameObject);
        Add<Camera>(MakeActive("LocalizationCamera"));
        // The end background is placed at x = -20, away from where the drag happens.
        GameObject hints = Make("TutorialLocalization"), endBack = MakeActive("EndBackground", null, new Vector3(-20, 0, 0));
        Add<SpriteRenderer>(endBack);
        // The hint starts in its shown state with its text, background, two end texts and story
        // text wired. The story text gets its TextMeshPro right after it is assigned, still inside
        // the callback and before Activate(hints).
        TutorialLocalization hint = Add<TutorialLocalization>(hints, t => { t.startState = true; t.localizationText = Add<TextMeshPro>(MakeActive("Hint", hints)); t.background = endBack;
            t.endTextScripts = new[] { Add<TextMeshPro>(Make("End", hints)), Add<TextMeshPro>(Make("Tap", hints)) }; t.storyText = MakeActive("Story", hints); Add<TextMeshPro>(t.storyText); });
        Activate(hints);
        string de = (Resources.Load("Localization/DE/DE") as TextAsset).text;
        // The German file is re-registered with the single size marker changed to 8.5. The
        // font-size assertion can then tell that the value was read from this file.
        EngineHost.RegisterResource("Localization/DE/DE", new TextAsset(de.Replace("*Tutorial[8*", "*Tutorial[8.5*")));
        // The opening 0.6 s run, where the edited file is read, happens inside OnACommaDevice. The
        // checks right after it confirm the line is on, the first German hint is shown and the
        // size arrived as 8.5.
        OnACommaDevice(() => EngineHost.Run(0.6f));
        Assert.True(line.GetComponent<FadeAndColliderSwitch>().isActive);
        Assert.Equal("Wische, um zu bewegen", hint.localizationText.text);
        Assert.Equal(8.5f, hint.localizationText.fontSize);

        EngineHost.Press(new Vector2(0, 960));
        EngineHost.Drag(new Vector2(216, 960)); // 1.125 world units: offset 0.1125, ten times faster
        Assert.Equal(1.125f, line.progress, 3);
        EngineHost.Step();
        Assert.Equal(0.625f, line.background.GetComponent<swipeObjectAnimation>().animationProgress, 3); // 0.5 + 1.125 wrapped once past the end: no jump while the finger rests
        // The end text's counter tracks the line's progress value exactly: 1.125 on both.
        Assert.Equal(1.125f, text.GetComponent<TextAnimation>().progressCounter, 3);
        Assert.Equal(0.75f, hint.localizationText.color.a, 3);
        EngineHost.Drag(new Vector2(500, 960)); // past the half step to 3: the next line swaps in while faded out
        Assert.Equal("Fast geschafft", hint.localizationText.text); // the line of step 3, as Start and a hold pick it
        EngineHost.Drag(new Vector2(1080, 960));
        // The drag to the screen's far edge has already reached the cap. Release leaves progress
        // at 5, which is what marks the level's end.
        EngineHost.Release();
        Assert.Equal(5f, line.progress);
        Assert.True(level.endReached);
        Assert.True(hint.endTextScripts[0].gameObject.activeSelf);
        Assert.Equal("Tutorial abgeschlossen", hint.endTextScripts[0].text);
        // The end text's animator flag is not set at the moment the end is reached. It is set only
        // after a further second of running.
        Assert.False(text.GetComponent<Animator>().GetBool("endReached"));
        EngineHost.Run(1f);
        Assert.True(text.GetComponent<Animator>().GetBool("endReached"));

        text.GetComponent<TutorialText>().loadLevel(); // the end clip's event
        // One more step lets the requested load complete. The scene name matches the level field
        // given to TutorialText when the tutorial was built.
        EngineHost.Step();
        Assert.Equal("FirstBird", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TutorialEscapeFadesOutThenLoadsTitle()
    {
        Tutorial();
        // The escape key is pressed only after the opening fade has had its 0.6 s.
        EngineHost.Run(0.6f); // the scene's fade clears
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.4f);
        // 0.4 s after the key, no scene has been loaded yet, so the active name is still empty. By
        // 0.6 s after the key, Title is active, so the load lands between those two times.
        Assert.Equal("", SceneManager.GetActiveScene().name);
        EngineHost.Run(0.2f);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BirdLevelBringsEachStackAfterThePreviousLineFadesAndMarksBirdCompleted()
    {
        PlayerPrefs.SetInt("SoundEnabled", 1);
        // The sound key is set before the menu is built. The menu object also stays alive across
        // the level, and the level turns its localization area collider off at the start and on
        // again after the loop.
        MenuBehaviour menu = EnglishMenu();
        // Yellow starts active, and Green and Red start inactive. Each of these three carries a
        // line as its single fade object, which the BirdLevel wiring reads back. Cyan has no line.
        FadeAndColliderSwitch[] stacks = { Stack("Yellow", true, Line("YellowLine").gameObject), Stack("Green", false, Line("GreenLine").gameObject),
            Stack("Red", false, Line("RedLine").gameObject), Stack("Cyan", false) };
        GameObject redItem = Make("RedItem", stacks[2].gameObject), birds = Make("BirdsFull"), crow = Make("Crow");
        Add<Animator>(redItem); Add<swipeObjectAnimation>(redItem);
        // The red stack's background and only item are both RedItem, which is made as a child of
        // the red stack.
        SwipeStackNewBehaviour red = Add<SwipeStackNewBehaviour>(stacks[2].gameObject, s => { s.backgroundObject = redItem; s.items.Add(redItem); });
        Add<Animator>(birds); Add<Animator>(crow); Add<BirdCrowCawAnimEnabled>(crow);
        Activate(redItem); Activate(birds); Activate(crow);
        GameObject cam = Level();
        // The completion key is written only when progress reaches 4. That is why it is still
        // absent after three stages and present after the fourth.
        Add<levelComplitedIndication>(cam, l => { l.progressTreshold = 4; l.progressKeyName = "BirdCompleted"; });
        Add<BirdLevel>(cam, b => { b.birdsFullAnim = birds; b.yellowSwipeStack = stacks[0].gameObject; b.greenSwipeStack = stacks[1].gameObject;
            b.redSwipeStack = stacks[2].gameObject; b.cyanSwipeStack = stacks[3].gameObject;
            b.yellowline = stacks[0].fadeObjects[0]; b.greenline = stacks[1].fadeObjects[0]; b.redline = stacks[2].fadeObjects[0]; });
        swipeObjectAnimation[] parts = Parts(cam, 4);
        Collider2D areaCollider = menu.localizationAreaScript.GetComponent<Collider2D>();
        // One step lets BirdLevel start. That first frame turns the menu's area collider off and
        // the crow's animator on.
        EngineHost.Step();
        Assert.False(areaCollider.enabled);
        Assert.True(crow.GetComponent<Animator>().enabled);

        // At stage n the first n parts are done. After one step the previous stack is off but
        // stack n is not yet on, and 0.55 s later it is. For example, at stage 1 Yellow goes off,
        // and Green comes on only after the run.
        for (int stage = 1; stage <= 3; stage++)
        {
            Progress(parts, stage);
            // The red stack's turn count is set to 3 before red appears. After the loop it reads
            // 0, so bringing red in clears it.
            if (stage == 2) red.mTotalRotation = 3; // a turn made before red shows
            EngineHost.Step();
            Assert.False(stacks[stage - 1].isActive);
            Assert.False(stacks[stage].isActive); // the finished stack's line still fades
            EngineHost.Run(0.55f);
            Assert.True(stacks[stage].isActive);
        }
        Assert.True(areaCollider.enabled);
        Assert.Equal(0, red.mTotalRotation);
        Assert.False(PlayerPrefs.HasKey("BirdCompleted"));

        Progress(parts, 4);
        // Two frames let the fourth stage reach both BirdLevel and levelComplitedIndication. After
        // them Cyan is off, the key holds 1 and the crow's animator is stopped.
        Frames(2);
        Assert.False(stacks[3].isActive);
        Assert.Equal(1, PlayerPrefs.GetInt("BirdCompleted"));
        Assert.False(crow.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void BirdLevelWithoutTheMenuBringsGreenAfterYellow()
    {
        // Only Yellow and Green are wired, and no menu is built. This checks that the
        // yellow-to-green handover does not rely on the menu objects or on the red and cyan
        // stacks.
        FadeAndColliderSwitch yellow = Stack("Yellow", true, Line("YellowLine").gameObject), green = Stack("Green", false);
        GameObject birds = Make("BirdsFull");
        Add<Animator>(birds); Activate(birds);
        GameObject cam = Level();
        Add<BirdLevel>(cam, b => { b.birdsFullAnim = birds; b.yellowSwipeStack = yellow.gameObject; b.greenSwipeStack = green.gameObject; b.yellowline = yellow.fadeObjects[0]; });
        swipeObjectAnimation[] parts = Parts(cam, 4);
        EngineHost.Step();
        Progress(parts, 1);
        EngineHost.Run(0.55f);
        Assert.True(green.isActive);
    }

    [Fact]
    public void ClockYellowJoinsTheProgressAtAQuarterTurnAndGoesFinalWithItsItems()
    {
        GameObject cam = Level(), yellow = Make("Yellow");
        LevelMainProgress progress = cam.GetComponent<LevelMainProgress>();
        // Only the three items are registered at first. The yellow wheel is not in progressObjects
        // until it joins.
        swipeObjectAnimation[] items = Parts(cam, 3);
        CircularAnimation wheel = Wheel(yellow);
        // The wheel uses the named clip "Yellow" instead of its default clip.
        wheel.defaultClip = false; wheel.clipName = "Yellow";
        Add<clockYellow>(yellow, c => c.progressItems = items);
        AlphaControl figure = Line("Figure");
        Activate(yellow);
        Add<ClockLevel>(cam, c => { c.yellow = yellow; c.hiddenFigures = new[] { figure.gameObject }; });
        EngineHost.Step();

        wheel.animationProgress = 0.2f;
        Frames(2);
        // At 0.2 of a turn, yellow has not joined and the list still holds 3 objects. At 0.25 it
        // holds 4, so a quarter turn is the point where yellow is added.
        Assert.Equal(3, progress.progressObjects.Count);
        Assert.Equal(0.6f, figure.relativeAlpha, 3);
        wheel.animationProgress = 0.25f;
        Frames(2);
        Assert.Equal(4, progress.progressObjects.Count);
        wheel.animationProgress = 0.5f;
        Frames(2);
        Assert.Equal(0.6f, figure.relativeAlpha, 3); // no longer follows once yellow has joined
        Assert.False(yellow.GetComponent<Animator>().IsPlaying("YellowFinal"));

        // With the three items at 1 and the yellow wheel resting on 0.5, which counts 1, the
        // level's progress is 3 + 1 = 4. That is also when YellowFinal starts.
        Progress(items, 3);
        Frames(2);
        Assert.True(yellow.GetComponent<Animator>().IsPlaying("YellowFinal"));
        Assert.Equal(4f, progress.levelProgress);
    }

    [Fact]
    public void TreeStagesChangeAtEachWholeProgress()
    {
        GameObject cam = Level();
        LevelMainProgress progress = cam.GetComponent<LevelMainProgress>();
        var trees = new GameObject[4]; var parts = new AlphaControl[4]; var facs = new FadeAndColliderSwitch[4]; var wheels = new CircularAnimation[4];
        for (int i = 0; i < 4; i++)
        {
            trees[i] = Make("Tree" + i);
            parts[i] = Line("Part" + i);
            // Only the green tree, tree 0, starts active. Each tree's part line is its switch's
            // first fade object, and its wheel is added to the same object.
            facs[i] = Switch(trees[i], i == 0, parts[i].gameObject);
            Add<AudioSource>(trees[i]);
            wheels[i] = Wheel(trees[i]);
            progress.progressObjects.Add(trees[i]);
        }
        AlphaControl circle = Line("YellowCircle");
        // The yellow tree's switch also fades the circle. With acRenderAlpha off, it handles alpha
        // differently from the other three switches.
        facs[1].fadeObjects.Add(circle.gameObject); facs[1].acRenderAlpha = false;
        // The cyan tree's handle starts linked to the green tree, moving it forward. Later it is
        // expected to be linked to the cyan tree itself.
        CircularObjectController cyanHandle = Add<CircularObjectController>(trees[2], c => { c.linkedObjects.Add(trees[0]); c.reverseMove.Add(false); });
        foreach (GameObject t in trees) Activate(t);
        Add<TreeLevel>(cam, t => { t.treeGreen = trees[0]; t.treeYellow = trees[1]; t.treeCyan = trees[2]; t.treeRed = trees[3]; t.treeYellowCircle = circle.gameObject;
            t.treeGreenPart = parts[0].gameObject; t.treeYellowPart = parts[1].gameObject; t.treeCyanPart = parts[2].gameObject; t.treeRedPart = parts[3].gameObject; });
        EngineHost.Step();

        // Each goal is set by resting a wheel on 0.5, followed by two frames. Green's goal brings
        // in yellow only, and yellow's goal brings in cyan.
        wheels[0].animationProgress = 0.5f;
        Frames(2);
        Assert.True(facs[1].isActive);
        Assert.False(facs[2].isActive);
        wheels[1].animationProgress = 0.5f;
        Frames(2);
        Assert.True(facs[2].isActive);
        EngineHost.Run(0.6f); // the yellow circle fades in

        // Finishing cyan switches off green, yellow and red. Red comes on only once the circle has
        // faded out, which takes the 1.2 s run.
        wheels[2].animationProgress = 0.5f;
        Frames(2);
        Assert.False(facs[0].isActive || facs[1].isActive || facs[3].isActive); // red waits for the circle to fade
        EngineHost.Run(1.2f); // the circle fades out, then red fades in
        Assert.True(facs[3].isActive);
        // By then only cyan and red are still counted as progress, the handle moves cyan in place
        // of green, and green's sound is muted.
        Assert.Equal(new[] { trees[2], trees[3] }, progress.progressObjects);
        Assert.Equal(new[] { trees[2] }, cyanHandle.linkedObjects);
        Assert.True(trees[0].GetComponent<AudioSource>().mute);

        wheels[3].animationProgress = 0.5f;
        Frames(2);
        Assert.False(facs[2].isActive || facs[3].isActive);
        // After red's goal, cyan and red switch off while every part stays at full combined alpha:
        // 1 × 1.
        Assert.All(parts, p => Assert.Equal(1f, p.renderAlpha * p.relativeAlpha)); // the blocks stay
    }

    [Fact]
    public void UniversePhasesFollowTheProgressOnceReleased()
    {
        GameObject cam = Level(), root = Make("RootObject"), word = Make("ParticlesWord");
        swipeObjectAnimation[] parts = Parts(cam, 6);
        Animator anim = Add<Animator>(root);
        UniverseglobalAnimator globalAnimator = Add<UniverseglobalAnimator>(root);
        GameObject particles = Make("Particles", root);
        // The three particle switches are made as children of Particles, which is a child of the
        // root object. All three start active.
        FadeAndColliderSwitch[] pFacs = new[] { "PCyan", "PRed", "PYellow" }.Select(n => Switch(MakeActive(n, particles), true)).ToArray();
        Add<BoxCollider2D>(word); Add<ParticlesWordMouseDetection>(word);
        FadeAndColliderSwitch atom = Stack("Atom", true);
        AlphaControl yellowCircle = Line("PYellowCircle"), cyanCircle = Line("PCyanCircle");
        Activate(particles); Activate(root); Activate(word);
        Add<UniverseLevel>(cam, u => { u.particlesWord = word; u.rootObject = root; u.atom = atom.gameObject; u.pYellowCircleAC = yellowCircle; u.pCyanCircleAC = cyanCircle; });
        // After the first step, the root animator is off and stays off until the atom phase ends.
        EngineHost.Step();
        Assert.False(anim.enabled);

        // While the finger stays down, reaching progress 3 does not end the atom phase. The phase
        // change waits for the release.
        EngineHost.Press(new Vector2(540, 100)); // a swipe elsewhere is still held
        Progress(parts, 3);
        EngineHost.Step();
        Assert.False(anim.GetBool("atomEnded"));
        EngineHost.Release();
        // The release turns the animator on with atomEnded, switches the atom off and sets both
        // circles' render alpha to 0.
        Assert.True(anim.enabled && anim.GetBool("atomEnded"));
        Assert.False(atom.isActive);
        Assert.Equal(0f, yellowCircle.renderAlpha + cyanCircle.renderAlpha);
        globalAnimator.turnOnOffAnimator(0); // the atom clip's last event
        Assert.False(anim.enabled);

        // Tapping the word starts the particles phase. At progress 4 the animator runs the yellow
        // and cyan start, and at 5 it is off again while the first particle switch is still
        // enabled.
        EngineHost.Tap(word);
        Assert.True(anim.GetBool("particlesStart"));
        Progress(parts, 4);
        EngineHost.Step();
        Assert.True(anim.enabled && anim.GetBool("yellowCyanStart"));
        Progress(parts, 5);
        EngineHost.Step();
        Assert.False(anim.enabled);
        Assert.True(pFacs[0].enabled);
        Progress(parts, 6);
        // At 6, the final part, every particle switch is disabled.
        EngineHost.Step();
        Assert.All(pFacs, f => Assert.False(f.enabled));
    }

    [Fact]
    public void IdeaStacksComeInAtOneAndTheCameraTakesOverAtTwo()
    {
        GameObject cam = Level(), text = Make("LevelText");
        swipeObjectAnimation[] parts = Parts(cam, 2);
        // Red starts active, and Yellow and Cyan start inactive.
        FadeAndColliderSwitch[] stacks = { Stack("Yellow", false), Stack("Red", true), Stack("Cyan", false) };
        Animator textAnim = Add<Animator>(text);
        Add<TextAnimation>(text, t => { t.amountOfFrames = 30; t.steps = 2; });
        Activate(text);
        // The camera's own switch starts disabled. It is enabled only at progress 2.
        FadeAndColliderSwitch camFade = Add<FadeAndColliderSwitch>(cam, f => f.enabled = false);
        Add<IdeaLevel>(cam, l => { l.yellowStack = stacks[0].gameObject; l.redStack = stacks[1].gameObject; l.cyanStack = stacks[2].gameObject; });
        EngineHost.Step();
        Assert.False(stacks[2].isActive);

        Progress(parts, 1);
        EngineHost.Step();
        Assert.True(stacks[0].isActive && stacks[2].isActive);
        // The level text has 2 steps, so one finished part puts its animator at 1 of 2 = 0.5.
        Assert.Equal(0.5f, textAnim.normalizedTime, 3);
        Assert.False(camFade.enabled);

        Progress(parts, 2);
        EngineHost.Step();
        Assert.True(camFade.enabled);
        // When the camera's switch takes over, the three stack switches are disabled.
        Assert.All(stacks, s => Assert.False(s.enabled));
    }

    [Fact]
    public void OlderLevelProgressScrubsTheBackgroundsTextGroupsAndGlow()
    {
        Animator[] backs = new[] { "Ruin_Back", "Forest_Back" }.Select(n => { GameObject b = Make(n); Add<FBFAnimationScript>(b); Activate(b); return Add<Animator>(b); }).ToArray();
        SwipeStackBehaviour[] stacks = Enumerable.Range(0, 10).Select(i =>
        {
            GameObject stack = Make("Stack"), item = Make("Item", stack);
            Add<Animator>(item); Add<swipeObjectAnimation>(item);
            SwipeStackBehaviour s = Add<SwipeStackBehaviour>(stack, b => b.items.Add(item));
            Activate(item); Activate(stack);
            return s;
        }).ToArray();
        GameObject group = Make("TextGroup");
        Animator groupAnim = Add<Animator>(group);
        Add<textGroupBehaviour>(group, t => { t.amountOfFrames = 10; t.animationKeys = new int[10]; });
        Activate(group);
        GameObject cam = MainCamera();
        Animator camAnim = Add<Animator>(cam);
        Add<FBFAnimationScript>(cam);
        var bloom = Add<UnityStandardAssets.ImageEffects.BloomAndFlares>(cam);
        // All ten stacks are the camera script's progress objects, each with one item that has an
        // Animator and a swipeObjectAnimation.
        Add<MainCameraScript>(cam, m => m.progressObjects.AddRange(stacks.Select(s => s.gameObject)));
        EngineHost.Step();

        for (int i = 0; i < 4; i++) stacks[i].localLevelProgress = 1;
        // With 4 of 10 stacks done, both backgrounds and the camera sit at 0.5 in their clips. The
        // text group, with 10 frames, is at 4 / 10 = 0.4.
        Frames(2);
        Assert.All(backs.Append(camAnim), a => Assert.Equal(0.5f, a.normalizedTime));
        Assert.Equal(0.4f, groupAnim.normalizedTime, 3);
        EngineHost.Run(0.3f);
        Assert.Equal(0.55f, bloom.bloomThreshold, 3); // no glow before the end

        foreach (var s in stacks) s.localLevelProgress = 1;
        EngineHost.Run(0.3f);
        // Only when every stack is done, followed by a 0.3 s run, does the bloom threshold move
        // from 0.55 to 0.25.
        Assert.Equal(0.25f, bloom.bloomThreshold, 3);
    }

    [Fact]
    public void LastLevelEndingPlaysThenTheTitlesUnlockExpertModeAndReportTheEnd()
    {
        PlayerPrefs.SetInt("SoundEnabled", 1);
        // The map key and the sound key are set before the menu is built, so the menu starts with
        // them in place.
        PlayerPrefs.SetString("currentMap", "UniversityMap");
        MenuBehaviour menu = EnglishMenu();
        // Each icon is made active as a child of the menu, so it survives scene loads together
        // with the menu.
        GameObject Icon(string name) => MakeActive(name, menu.gameObject);
        Add<SoundMenuButton>(Icon("Sound"), b => { b.activeIcon = Icon("SoundOn"); b.inactiveIcon = Icon("SoundOff"); });
        Add<MusicMenuButton>(Icon("Music"), b => { b.activeIcon = Icon("MusicOn"); b.inactiveIcon = Icon("MusicOff"); });
        ExpertModeMenuButton expert = Add<ExpertModeMenuButton>(Icon("Expert"), b => { b.activeIcon = Icon("ExpertOn"); b.inactiveIcon = Icon("ExpertOff"); });
        GameObject music = Make("MusicController"), story = Make("HiddenStory"), pages = Make("Pages", story);
        Add<AudioSource>(music);
        MusicBehaviour musicScript = Add<MusicBehaviour>(music);
        // The story pager is given two points, 0 and 2, and does not check on startup.
        HSCameraController pager = Add<HSCameraController>(pages, h => { h.container = MakeActive("Container", pages); h.points = new[] { 0f, 2f }; h.checkOnStartup = false; });
        Add<HiddenStoryBehaviour>(story, h => { h.fadeSquare = Make("StoryFade", story); h.hsCameraController = pager; });
        // DontDestroyOnLoad keeps the music, the story pages, the story and the menu alive when
        // Titles is loaded. The checks after the load still read the expert icon and the music's
        // muted state.
        foreach (GameObject go in new[] { music, pages, story, menu.gameObject }) Object.DontDestroyOnLoad(Activate(go));

        GameObject wheel = Make("Wheel"), wrap = MakeActive("Wrap"), birds = Make("Birds", wrap), end = Make("End"), text = Make("Text");
        CircularAnimation turn = Wheel(wheel);
        CircularObjectController handle = Add<CircularObjectController>(wheel);
        Animator birdsAnim = Add<Animator>(birds), textAnim = Add<Animator>(text), flock = Add<Animator>(MakeActive("Flock"));
        // The birds sit under Wrap and watch the wheel's handle.
        Add<LastBirdLevelBirdsStartAnim>(birds, b => { b.controller = wheel; b.wrap = wrap; });
        FadeAndColliderSwitch circle = Stack("CompleteCircle", false), buttonFade = Stack("ButtonFade", false), expertIcon = Stack("ExpertIcon", true);
        // The end object's collider is controlled by the complete-circle switch. The tap on End
        // follows the check that the circle has come on.
        circle.objectColliders.Add(Add<BoxCollider2D>(end));
        AlphaControl[] bird = new[] { "Head", "Body", "Tail", "Wing" }.Select(n => { AlphaControl a = Line(n); Add<Animator>(a.gameObject); return a; }).ToArray();
        TextAnimation textScript = Add<TextAnimation>(text, t => { t.amountOfFrames = 30; t.steps = 4; });
        LastBirdLevelEnd ending = Add<LastBirdLevelEnd>(end, e => { e.completeCircle = circle.gameObject; e.gradient = Stack("Gradient", false).gameObject;
            e.buttonFade = buttonFade.gameObject; e.expertModeEndIcon = expertIcon.gameObject; e.textAnimator = e.finalAnimator = textAnim; e.textAnimScript = textScript;
            e.birdAnim = flock; e.textContainer = text; e.headPart = bird[0].gameObject; e.bodyParts = new[] { bird[1].gameObject }; e.tailPart = bird[2].gameObject;
            e.wingPart = bird[3].gameObject; e.headAnim = bird[0].GetComponent<Animator>(); e.bodyAnim = bird[1].GetComponent<Animator>();
            e.tailAnim = bird[2].GetComponent<Animator>(); e.wingAnim = bird[3].GetComponent<Animator>(); });
        foreach (GameObject go in new[] { wheel, birds, end, text }) Activate(go);
        GameObject cam = Level();
        Add<Animator>(cam); Add<UnityStandardAssets.ImageEffects.BloomAndFlares>(cam);
        Add<levelComplitedIndication>(cam, l => l.progressTreshold = 1);
        cam.GetComponent<LevelMainProgress>().progressObjects.Add(wheel);

        // These are captured by the Titles scene builder and filled in only when that scene loads,
        // so they stay null until then.
        TextMeshPro credits = null; FadeAndColliderSwitch second = null; GameObject endButton = null; swipeObjectAnimation[] titlesPart = null;
        EngineHost.RegisterScene("Titles", () =>
        {
            second = Stack("SecondText", false);
            credits = Add<TextMeshPro>(MakeActive("Credits"));
            endButton = Make("EndButton");
            Add<BoxCollider2D>(endButton); Add<TitlesEndLoadLevelButton>(endButton);
            Activate(endButton);
            GameObject titlesCam = Level();
            Add<levelComplitedIndication>(titlesCam, l => l.progressTreshold = 1);
            // The credits text is filled from the TutorialEnd key as a multiline text once the
            // Titles scene runs a step.
            Add<singleMultiLocalization>(titlesCam, l => { l.textScript = credits; l.textKey = "TutorialEnd"; l.multiline = true; });
            Add<TitlesEndLevel>(titlesCam, t => t.secondText = second.gameObject);
            titlesPart = Parts(titlesCam, 1);
        });
        EngineHost.Step();
        // The birds' clip is held at speed 0 until the handle's turn count passes the birds'
        // threshold.
        Assert.Equal(0f, birdsAnim.speed);
        handle.mTotalRotation = 2; // the handle turned past the birds' threshold
        EngineHost.Step();
        Assert.Equal(1f, birdsAnim.speed);
        turn.animationProgress = 0.5f;
        Frames(2);
        Assert.True(circle.isActive);

        EngineHost.Tap(end);
        Assert.True(ending.animate && buttonFade.isActive && musicScript.muted);
        Assert.False(expertIcon.isActive);
        ending.textProgress = 2.5f; ending.startBirdAnim = true; // as the ending clip sets them
        EngineHost.Step();
        // The text has 4 steps, so a text progress of 2.5 puts its animator at 2.5 / 4 = 0.625.
        Assert.Equal(2.5f / 4, textAnim.normalizedTime);
        // At 2.5, the head and body are fully shown, the tail is half shown and the wing is
        // hidden.
        Assert.Equal(new[] { 1f, 1f, 0.5f, 0f }, bird.Select(p => p.relativeAlpha));
        Assert.True(flock.enabled);
        ending.loadTitles = true;
        EngineHost.Step();
        Assert.Equal("Titles", SceneManager.GetActiveScene().name);

        EngineHost.Step();
        Assert.Equal("Tutorial completed\nTap to continue", credits.text);
        // Expert mode is not unlocked by reaching Titles. It is unlocked only when the titles part
        // finishes, which also brings in the second text and lights the expert icon.
        Assert.False(PlayerPrefs.HasKey("ExpertMode"));
        Progress(titlesPart, 1);
        Frames(2);
        Assert.True(second.isActive && expert.activeIcon.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("ExpertMode"));

        // The game time is reported as a whole number: 1234.4 becomes 1234 in the endReached
        // event. Tapping the end button also unmutes the music.
        menu.gameTime = 1234.4f;
        EngineHost.Tap(endButton);
        var sent = UnityEngine.Analytics.AnalyticsEvent.sent.Last();
        Assert.Equal(("endReached", 1234), (sent.name, sent.parameters["gameTime"]));
        Assert.False(musicScript.muted);
    }
}
