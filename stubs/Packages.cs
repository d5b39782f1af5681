// Stand-ins for the outside packages that the scripts use, each keeping the values it is given: TextMesh Pro (TMPro),
// the Translucent Image blur (LeTai.Asset.TranslucentImage), Standard Assets' image effects
// (UnityStandardAssets.ImageEffects), Unity Analytics (UnityEngine.Analytics, which records the events instead of
// sending them) and the iOS haptic feedback plugin (iOSHapticFeedback, which records the last type triggered instead
// of driving the taptic engine).
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center, Midline, CenterGeoAligned }

    public class TextMeshPro : Component
    {
        public string text = "";
        public float fontSize = 36f;
        public float characterSpacing, lineSpacing;
        public Color color = Color.white;
        public Color faceColor = Color.white;
        public TextAlignmentOptions alignment;
    }
}

namespace LeTai.Asset.TranslucentImage
{
    public class TranslucentImageSource : MonoBehaviour
    {
        public float Strength;
        public float maxUpdateRate = float.PositiveInfinity;
        public bool preview;
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class BloomAndFlares : MonoBehaviour
    {
        public float bloomThreshold = 0.25f;
    }
}

public class iOSHapticFeedback : MonoBehaviour
{
    public enum iOSFeedbackType { SelectionChange, ImpactLight, ImpactMedium, ImpactHeavy, Success, Warning, Failure }

    static iOSHapticFeedback instance;
    // Made on first use, as the plugin's singleton is.
    public static iOSHapticFeedback Instance
    {
        get
        {
            if (!instance) { instance = new GameObject("iOSHapticFeedback").AddComponent<iOSHapticFeedback>(); DontDestroyOnLoad(instance); }
            return instance;
        }
    }
    public static iOSFeedbackType? lastTriggered { get; internal set; }
    public void Trigger(iOSFeedbackType type) => lastTriggered = type;
    internal static void Reset() { instance = null; lastTriggered = null; }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    // Records each event sent (name and parameters) instead of sending it.
    public static class AnalyticsEvent
    {
        public static readonly List<(string name, IDictionary<string, object> parameters)> sent = new List<(string, IDictionary<string, object>)>();
        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null) { sent.Add((eventName, eventData)); return AnalyticsResult.Ok; }
        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null) => Custom("level_complete:" + levelName, eventData);
        public static AnalyticsResult LevelQuit(string levelName, IDictionary<string, object> eventData = null) => Custom("level_quit:" + levelName, eventData);
    }
}
