using System;
using System.Globalization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the job tests: each starts from an empty engine (no objects, empty PlayerPrefs) and builds
/// the objects its scripts look up, as the scene would, before they wake.
/// </summary>
public abstract class EngineTest
{
    protected EngineTest() => EngineHost.Reset();

    /// <summary>An object made inactive, so that its components wake once Activate is called.</summary>
    protected static GameObject Make(string name, GameObject parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    protected static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    protected static GameObject Activate(GameObject go) { go.SetActive(true); return go; }

    /// <summary>An object made and woken at once, for parts whose components need no inspector values first.</summary>
    protected static GameObject MakeActive(string name, GameObject parent = null, Vector3 position = default) => Activate(Make(name, parent, position));

    /// <summary>Main Camera with levelFadeIn and its fade square, as every scene has it.</summary>
    protected static GameObject MainCamera()
    {
        GameObject cam = Make("Main Camera", null, new Vector3(0, 0, -10));
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        GameObject square = Make("FadeSquare", cam, new Vector3(0, 0, 5));
        Add<SpriteRenderer>(square);
        Add<levelFadeIn>(cam, f => f.fadeSquare = square);
        Activate(square);
        return Activate(cam);
    }

    /// <summary>The story tutorial's five texts on parent, under the keys that the language files hold.</summary>
    protected static HSTutorialLocalization StoryTutorialTexts(GameObject parent)
    {
        TMPro.TextMeshPro Text() => Add<TMPro.TextMeshPro>(MakeActive("Text", parent));
        return Add<HSTutorialLocalization>(parent, h =>
        {
            (h.youText, h.foundText, h.firstText, h.tapText, h.openText) = (Text(), Text(), Text(), Text(), Text());
            (h.youTextKey, h.foundTextKey, h.firstTextKey, h.tapTextKey, h.openTextKey) = ("HSTutorialYou", "HSTutorialFound", "HSTutorialFirst", "HSTutorialTap", "HSTutorialOpen");
            h.foundRectangle = MakeActive("FoundRectangle", parent); h.foundBorderSR = Add<SpriteRenderer>(h.foundRectangle);
        });
    }

    /// <summary>Runs act on a device whose decimals take a comma: the invariant culture with a German device's
    /// separators, as the tests run without culture data.</summary>
    protected static void OnACommaDevice(Action act)
    {
        CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        (comma.NumberFormat.NumberDecimalSeparator, comma.NumberFormat.NumberGroupSeparator) = (",", ".");
        CultureInfo.CurrentCulture = comma;
        try { act(); } finally { CultureInfo.CurrentCulture = culture; }
    }

    protected static void Frames(int count) { for (int i = 0; i < count; i++) EngineHost.Step(); }
}
