/*
 * Tests for screen fitting, tilt parallax, fades, draw order and a set of desktop and debug
 * scripts, each building its objects through the EngineTest helpers and stepping EngineHost before
 * checking transforms, colours, renderer settings and saved state. The theory runs the screen-fit
 * checks on a 4:3 and a 9:16 screen. Most objects are created with On, which activates only after
 * the component is configured.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenAndVisualTests : EngineTest
{
    /// <summary>
    /// Creates a root object at the given position, adds the component with the optional setter and
    /// activates it only after the setter has run.
    /// </summary>
    static T On<T>(string name, Vector3 position, Action<T> set = null) where T : Component
    {
        GameObject go = Make(name, null, position);
        T c = Add(go, set);
        Activate(go);
        return c;
    }

    [Theory]
    [InlineData(1536, 2048, 10.24f, 9.24f, 0.8f, 0.835f)]   // 4:3, a tablet
    [InlineData(1080, 1920, 13.653334f, 11.653334f, 1f, 1f)] // 9:16
    public void ScreenFitSizesTheCameraAndPlacesTheButtons(int w, int h, float size, float buttonY, float pageScale, float textY)
    {
        // The screen size is set before the camera and the fitting components exist.
        Screen.width = w; Screen.height = h;
        MainCamera();
        GameObject page0 = Make("P0"), page1 = Make("P1"), lines = Make("Lines"), ui = Make("HSUI", null, new Vector3(1, 0, 0));
        GameObject menuButton = Make("OpenButton", null, new Vector3(-4, 0, 0)), hsButton = Make("HSButton", null, new Vector3(4, 0, 0));
        HSCameraController hsCam = Add<HSCameraController>(Make("HSCam"), c => c.pageContainers = new[] { page0, page1 });
        AspectRatioAndSize fit = On<AspectRatioAndSize>("Fit", Vector3.zero, a =>
        {
            a.autoCameraSize = true; a.hsCameraController = hsCam; a.hsPortalLines = lines; a.hiddenStoryUI = new[] { ui };
            a.menuButton = menuButton; a.hiddenStoryButton = hsButton; a.menuButtonVertMergin = 1f; a.hiddenStoryVertMergin = 1f;
        });
        GameObject text = On<TextResizeWithRatio>("Text", new Vector3(0, 1, 0)).gameObject;
        // Two resize controllers on objects with the same name; only the first is expected to
        // survive.
        CareraResizeController first = On<CareraResizeController>("Resize", Vector3.zero), second = On<CareraResizeController>("Resize", Vector3.zero);
        EngineHost.Step();

        Assert.Equal(size, Camera.main.orthographicSize, 4);
        // Only the 4:3 case is expected to count as a tablet.
        Assert.Equal(size <= 10.24f, fit.tablet);
        Assert.Equal(new Vector3(-4f, buttonY, 0f), menuButton.transform.position);
        Assert.Equal(pageScale, page1.transform.localScale.x, 4);
        Assert.Equal(size <= 10.24f ? 0.82f : 1.25f, lines.transform.localScale.y, 4);
        Assert.Equal(pageScale, text.transform.localScale.x, 4);
        Assert.Equal(textY, text.transform.localPosition.y, 4);
        // Unity's bool conversion is false for a destroyed object, so this checks that the second
        // controller destroyed itself and the first did not.
        Assert.True(first && !second);
    }

    [Fact]
    public void ParallaxLayersFollowTheTiltByTheirFactors()
    {
        MainCamera();
        // The device lies flat before the first step; the tilt is applied afterwards.
        Input.acceleration = new Vector3(0, 0, -1);
        ParallaxController near = On<ParallaxController>("Near", Vector3.zero, p => p.level = 5);
        ParallaxController far = On<ParallaxController>("Far", Vector3.zero, p => p.level = 0);
        GameObject item = Make("Item");
        On<AccelerometrParallaxController>("Gyro", Vector3.zero, a => { a.item = item; a.gMagnitude = 0.1f; });
        EngineHost.Step();

        Input.acceleration = new Vector3(0.1f, 0.05f, -1);
        Input.gyro.attitude = Quaternion.Euler(10, 0, 0);
        EngineHost.Run(1f);

        // After one second of tilt, a level-5 layer is expected at x 0.075 and a level-0 layer at
        // x 0.01.
        Assert.Equal(0.075f, near.transform.localPosition.x, 3);
        Assert.Equal(0.01f, far.transform.localPosition.x, 3);
        Assert.Equal(1f, item.transform.localPosition.y, 3);

        // With a gyroscope reported, a new layer is expected to follow gyro gravity; a -0.1 x tilt
        // moves a level-5 layer to -0.075, the mirror of the accelerometer case.
        SystemInfo.supportsGyroscope = true;
        Input.gyro.gravity = new Vector3(0, 0, -1);
        ParallaxController gyroLayer = On<ParallaxController>("GyroLayer", Vector3.zero, p => p.level = 5);
        EngineHost.Step();
        Input.gyro.gravity = new Vector3(-0.1f, 0, -1);
        EngineHost.Run(1f);
        Assert.Equal(-0.075f, gyroLayer.transform.localPosition.x, 3);
    }

    [Fact]
    public void FadesReachTheirAlphaAndDrawOrderIsApplied()
    {
        MainCamera();
        GameObject board = Make("Board");
        SpriteRenderer boardSR = Add<SpriteRenderer>(board);
        BoxCollider2D boardCollider = Add<BoxCollider2D>(board);
        FadeAndColliderSwitch fader = On<FadeAndColliderSwitch>("Fader", Vector3.zero, f =>
        {
            // The fader starts off with a maximum alpha of 0.8, so the first step must hide the
            // board and disable its collider.
            f.isActive = false; f.maxAlpha = 0.8f; f.useSpriteRenderer = true;
            f.fadeObjects.Add(board); f.objectColliders.Add(boardCollider);
        });
        Activate(board);
        GameObject bright = Make("Bright"), dim = Make("Dim");
        SpriteRenderer brightSR = Add<SpriteRenderer>(bright), dimSR = Add<SpriteRenderer>(dim, s => s.color = new Color(1, 1, 1, 0.5f));
        FadeAndColliderSwitch relative = On<FadeAndColliderSwitch>("Relative", Vector3.zero, f =>
        {
            f.isActive = false; f.relativeAlpha = true; f.useSpriteRenderer = true;
            // The list includes a null entry and an object without a renderer; relative fading
            // must still reach its end with neither of them blocking it.
            f.fadeObjects.AddRange(new[] { null, bright, Make("Empty"), dim }); // the dim one arrives first
        });
        Activate(bright); Activate(dim);
        GameObject acObject = Make("AC");
        SpriteRenderer acSR = Add<SpriteRenderer>(acObject);
        // Render alpha 0.5 times relative alpha 0.5 gives the expected 0.25; raising the relative
        // alpha to 1 gives 0.5.
        AlphaControl ac = Add<AlphaControl>(acObject, a => { a.renderAlpha = 0.5f; a.relativeAlpha = 0.5f; a.sortingLayer = "Top"; a.sortingOrder = 3; });
        Activate(acObject);
        GameObject blinker = Make("Blinker");
        Renderer blinkR = Add<MeshRenderer>(blinker);
        // The blinker starts fully visible and is expected to reach alpha 0 within a second of
        // being switched off.
        fadeOnOff onOff = Add<fadeOnOff>(blinker, f => f.speed = 0.25f);
        Activate(blinker);
        GameObject clip = Make("Clip");
        // The Spin clip lasts 2 seconds, so playing from 0 to 1 is expected to be half done after
        // 1 second and finished after 1.5 more.
        Animator animator = Add<Animator>(clip, a => a.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Spin", length = 2f } } });
        OneFramePlaybackController playback = Add<OneFramePlaybackController>(clip);
        Activate(clip);
        GameObject mesh = Make("Mesh");
        Renderer meshR = Add<MeshRenderer>(mesh);
        // With atTop set, the renderer is expected to take sortingTopOrder 9 rather than
        // sortingOrder 1.
        Add<MeshRendererSortingLayer>(mesh, m => { m.sortingLayer = "UI"; m.sortingOrder = 1; m.sortingTopOrder = 9; m.atTop = true; });
        Activate(mesh);
        // The MeshRenderer is added after the label is activated, yet the first step is still
        // expected to give it the "Top" layer and order 4.
        Renderer textR = On<textSortingLayer>("Label", Vector3.zero, t => { t.sortingLayer = "Top"; t.sortingOrder = 4; }).gameObject.AddComponent<MeshRenderer>();
        GameObject blur = Make("Blur", null, new Vector3(1, 2, 0));
        // The blur's position (1, 2) and x scale 3 are expected as the shader's panel X, Y and
        // width.
        blur.transform.localScale = new Vector3(3, 4, 1);
        Renderer blurR = Add<MeshRenderer>(blur);
        Add<BlurSyncCoordinates>(blur);
        Activate(blur);
        EngineHost.Step();
        Assert.Equal(0f, boardSR.color.a);
        Assert.False(boardCollider.enabled);
        Assert.Equal(0.25f, acSR.color.a);
        Assert.Equal("Top", acSR.sortingLayerName);
        Assert.Equal(3, acSR.sortingOrder);
        Assert.Equal(1f, blinkR.material.color.a);

        fader.isActive = true;
        relative.isActive = true;
        onOff.isActive = false;
        playback.playPart(0f, 1f, false, false, 0f, "Spin");
        ac.relativeAlpha = 1f;
        EngineHost.Run(1f);

        Assert.Equal(0.8f, boardSR.color.a);
        Assert.True(boardCollider.enabled);
        // Relative fading is expected to bring each object back to its own alpha (bright 1, dim
        // 0.5) and then stop.
        Assert.Equal((1f, 0.5f, false), (brightSR.color.a, dimSR.color.a, relative.fading));
        Assert.Equal(0.5f, acSR.color.a);
        Assert.Equal(0f, blinkR.material.color.a);
        Assert.True(animator.IsPlaying("Spin"));
        Assert.Equal(0.5f, playback.animationProgress, 3);
        EngineHost.Run(1.5f);
        Assert.Equal(1f, playback.animationProgress);
        Assert.True(playback.oneFramePlayback);
        Assert.Equal(("UI", 9), (meshR.sortingLayerName, meshR.sortingOrder));
        Assert.Equal(("Top", 4), (textR.sortingLayerName, textR.sortingOrder));
        Assert.Equal(3f, blurR.material.GetFloat("_PanelWidth"));
        Assert.Equal(1920f, blurR.material.GetFloat("_ScreenHeight"));
        Assert.Equal((1f, 2f), (blurR.material.GetFloat("_PanelX"), blurR.material.GetFloat("_PanelY")));
    }

    [Fact]
    public void VersionLabelShowsTheVersionAndScreenSize()
    {
        Application.version = "2.3";
        TextMesh label = On<TextMesh>("Version", Vector3.zero);
        label.gameObject.AddComponent<VersionText>();
        EngineHost.Step();
        // No screen size is set here, so the label is expected to show the host's 1080x1920.
        Assert.Equal("Version: 2.3 (1080x1920)", label.text);
    }

    [Fact]
    public void DesktopAndDebugScriptsEachDoTheirOneThing()
    {
        Camera cam = MainCamera().GetComponent<Camera>();
        var cursor = new Texture2D();
        On<BoxCollider2D>("CursorArea", new Vector3(3, 0, 0)).gameObject.AddComponent<ChangeCursor>().cursorTexture = cursor;
        GameObject quality = Make("Quality", null, new Vector3(-3, 0, 0));
        Add<BoxCollider2D>(quality); Add<ChangeQualityLevel>(quality); Activate(quality);
        On<ComplexListDemo>("List", Vector3.zero, l => l.trackList.Add(new Track(Track.TrackStyle.Rock, 7, "Intro")));
        On<TestLevel>("Test", Vector3.zero);
        CircleBehaviour circle = On<MeshRenderer>("Circle", Vector3.zero).gameObject.AddComponent<CircleBehaviour>();
        EngineHost.Step();
        // The first step is expected to hide the cursor, log the demo track as "7, Intro, Rock"
        // and set the camera size to 13.65.
        Assert.False(Cursor.visible);
        Assert.Contains("7, Intro, Rock", Debug.messages);
        Assert.Equal(13.65f, cam.orthographicSize);

        // Moving over the cursor area sets its texture; moving away clears it again.
        EngineHost.MoveMouse(EngineHost.ScreenPointOf(GameObject.Find("CursorArea"))); EngineHost.Step();
        Assert.Same(cursor, Cursor.texture);
        EngineHost.MoveMouse(Vector2.zero); EngineHost.Step();
        Assert.Null(Cursor.texture);

        EngineHost.Tap(quality);
        EngineHost.Tap(new Vector2(100, Screen.height - 115)); // the third quality button, "High"
        // Quality levels count from 0, so the third button gives level 2.
        Assert.Equal(2, QualitySettings.level);

        GameObject haptics = Make("Haptics"); Add<iOSHapticFeedbackExample>(haptics); Activate(haptics);
        EngineHost.Tap(new Vector2(100, Screen.height - 385)); // the seventh button
        Assert.Equal((iOSHapticFeedback.iOSFeedbackType?)iOSHapticFeedback.iOSFeedbackType.Failure, iOSHapticFeedback.lastTriggered);

        EngineHost.SetAxis("Horizontal", 1f);
        float x = circle.transform.position.x;
        EngineHost.Run(0.5f);
        // At full horizontal axis, half a second is expected to move the circle 5 units, 10 units
        // per second.
        Assert.Equal(x + 5f, circle.transform.position.x, 3);
        EngineHost.SetAxis("Horizontal", 0f);

        TextMesh word = On<TextMesh>("Word", new Vector3(0, -3, 0), t => { t.text = "abcd"; t.fontSize = 20; });
        word.gameObject.AddComponent<BoxCollider2D>(); word.gameObject.AddComponent<TextMeshBehaviour>();
        EngineHost.Step();
        EngineHost.Tap(word.gameObject);
        // Tapping the word of four characters at font size 20 is expected to move it to x 4.
        Assert.Equal(4f, word.transform.position.x, 4);

        wheelRotation wheel = On<wheelRotation>("Wheel", Vector3.zero);
        // The drag starts 540 pixels above the centre of the 1080x1920 screen, swings right to the
        // centre line and ends 560 pixels below, half a turn, hence 180 degrees.
        EngineHost.Press(new Vector2(540, 1500));
        EngineHost.Drag(new Vector2(1000, 960));
        EngineHost.Drag(new Vector2(540, 400));
        EngineHost.Release();
        Assert.Equal(180f, wheel.myValue, 3);

        Slider slider = On<Slider>("Slider", Vector3.zero);
        Text a = On<RectTransform>("A", Vector3.zero, r => r.sizeDelta = new Vector2(192, 10)).gameObject.AddComponent<Text>();
        Text b = On<RectTransform>("B", Vector3.zero, r => r.sizeDelta = new Vector2(192, 10)).gameObject.AddComponent<Text>();
        On<TextController>("Texts", Vector3.zero, t =>
        {
            t.slider = slider; t.canvas = t.gameObject.AddComponent<Canvas>(); t.textParts = new[] { a, b }; t.textPartsOrder = new[] { 0, 1 };
        });
        EngineHost.Step();
        slider.value = 1; EngineHost.Step();
        slider.value = 2; EngineHost.Step();
        // 192 × 13.65 × 2 / 1920 = 2.73 world units for each text part.
        float width = 192 * 13.65f * 2 / 1920; // canvas pixels in world units
        Assert.Equal((1f, 1f), (a.color.a, b.color.a));
        // At slider value 2 both parts show, with the first shifted a full width left; at 1 the
        // second part is hidden and the first shifted half a width.
        Assert.Equal(-width, a.transform.position.x, 4);
        Assert.Equal(0f, b.transform.position.x, 4);
        slider.value = 1; EngineHost.Step();
        Assert.Equal(0f, b.color.a);
        Assert.Equal(-width / 2, a.transform.position.x, 4);
        slider.value = 0; EngineHost.Step();
        // Jumping from 0 to 2 in one step is expected to show both parts and shift the first a
        // full width, the same as stepping through 1.
        slider.value = 2; EngineHost.Step(); // a track click two steps on shows both
        Assert.Equal(1f, b.color.a);
        Assert.Equal(-width, a.transform.position.x, 4);
        slider.value = 0; EngineHost.Step();
        Assert.Equal(0f, a.color.a);
    }
}
