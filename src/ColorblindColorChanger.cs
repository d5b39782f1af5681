/*
 * Switches AlphaControl colors, dimming and blend colors, and the minimum line alpha of
 * CircularLock, between a default set and a colorblind set. Each serializable item class holds one
 * target together with its default and colorblind values. ColorblindColorChanger holds arrays of
 * these items, and SetColor writes one side of each pair into its targets. The mode arrives in one
 * of two ways: ColorBlindModeMenuButton calls SetColor directly, or code changes the public cbMode
 * field, which Update notices by comparing it with the previous frame.
 */
using UnityEngine;

/// <summary>
/// Pairs a CircularAnimation with the clip name to use by default and the clip name to use in
/// colorblind mode.
/// </summary>
[System.Serializable]
public class ColorblindAnimItem
{
    public CircularAnimation animScript;
    public string defaultClip;
    public string colorBlindClip;

    public ColorblindAnimItem(CircularAnimation animS, string defClip, string cBClip)
    {
        animScript = animS;
        defaultClip = defClip;
        colorBlindClip = cBClip;
    }
    public ColorblindAnimItem()
    {
    }
}
/// <summary>
/// One group of AlphaControls with a default and a colorblind color. The yellow flag picks the
/// shared yellow pair in ColorblindColorChanger, and setColor picks this item's own pair. If both
/// flags are set, the item's own pair wins because SetColor writes it second.
/// </summary>
[System.Serializable]
public class ColorblindColorItem
{
    public AlphaControl[] alphaControls;
    public bool yellow;
    public bool setColor;
    public Color defaultColor;
    public Color colorBlindColor;
    /// <summary>
    /// Dim size given to every control in the group in colorblind mode; in default mode SetColor
    /// writes 0 instead.
    /// </summary>
    public float dim;

    public ColorblindColorItem(AlphaControl[] aControls, Color defColor, Color cBlindColor, float d = 0, bool y = false, bool setC = false)
    {
        alphaControls = aControls;
        yellow = y;
        setColor = setC;
        defaultColor = defColor;
        colorBlindColor = cBlindColor;
        dim = d;
    }
    public ColorblindColorItem()
    {
    }
}
[System.Serializable]
public class AlphaControlBlendColorItem
{
    public Color blendColor;
    public float animPoint;
    public float dimSize;
    public AlphaControlBlendColorItem(Color color, float aPoint = 0, float d = 0)
    {
        blendColor = color;
        animPoint = aPoint;
        dimSize = d;
    }
    public AlphaControlBlendColorItem()
    {
    }
}
/// <summary>
/// SetColor reads defaultColors and colorBlindColors by the same index as each control's
/// blendColors, so both arrays need at least as many entries as the longest blendColors array among
/// alphaControls.
/// </summary>
[System.Serializable]
public class ColorblindACBlendItem
{
    public AlphaControl[] alphaControls;
    public AlphaControlBlendColorItem[] defaultColors;
    public AlphaControlBlendColorItem[] colorBlindColors;
    public ColorblindACBlendItem(AlphaControl[] aControls,
                                 AlphaControlBlendColorItem[] defColors,
                                 AlphaControlBlendColorItem[] cbColors)
    {
        alphaControls = aControls;
        defaultColors = defColors;
        colorBlindColors = cbColors;
    }
    public ColorblindACBlendItem()
    {
    }
}

/// <summary>
/// Minimum line alpha for a CircularLock in each mode; the constructor defaults are 0.4 for default
/// mode and 0.3 for colorblind mode.
/// </summary>
[System.Serializable]
public class ColorblindCircularLockItem
{
    public CircularLock script;
    public float defaultMinAlpha;
    public float colorBlindMinAlpha;

    public ColorblindCircularLockItem(CircularLock s, 
                                      float defaultMA = 0.4f,
                                      float colorBlindMA = 0.3f)
    {
        script = s;
        defaultMinAlpha = defaultMA;
        colorBlindMinAlpha = colorBlindMA;
    }
    public ColorblindCircularLockItem()
    {
    }
}
public class ColorblindColorChanger : MonoBehaviour
{
    [System.NonSerialized]
    private Color colorblindYellowColor = new Color(1.000f, 0.950f, 0.000f);
    [System.NonSerialized]
    private Color defaultYellowColor = new Color(1f, 0.9f, 0f);                                             //ffe500
    /// <summary>
    /// Stays true until the first Update has read the mode.
    /// </summary>
    private bool initialize = true;

    public ColorblindColorItem[] colorItems;
    public ColorblindACBlendItem[] blendItems;
    public ColorblindCircularLockItem[] circularLockItems;
    [System.NonSerialized]
    public bool cbMode;
    private bool prevcbMode;

    private ColorBlindModeMenuButton colorBlindModeMenuButton;

    void Start()
    {
        colorBlindModeMenuButton = FindObjectOfType<ColorBlindModeMenuButton>();
    }
    void Update()
    {
        // Reading the mode in the first Update rather than in Start lets
        // ColorBlindModeMenuButton.Start, which loads the stored setting, run first for objects
        // present when the scene starts.
        if (initialize)
        {
            if (colorBlindModeMenuButton) { cbMode = colorBlindModeMenuButton.colorBlindMode; }
            else { cbMode = false; }

            prevcbMode = cbMode;
            // Only colorblind mode is applied here; in default mode the targets are left in
            // whatever state they already have.
            if (cbMode) 
            {
                SetColor(cbMode);
            }
            initialize = false;
        }
        // Any later change to cbMode reapplies the colors once, on the first Update after the
        // field was written.
        if (cbMode != prevcbMode)
        {
            SetColor(cbMode);
        }
        prevcbMode = cbMode;
    }
    public void SetColor(bool colorBlindMode)
    {
        if (colorItems != null)
        {
            for (int i = 0; i < colorItems.Length; i++)
            {
                for (int k = 0; k < colorItems[i].alphaControls.Length; k++)
                {
                    // Inactive or disabled controls are skipped and keep their previous color
                    // until SetColor runs again while they are active.
                    if (colorItems[i].alphaControls[k].isActiveAndEnabled)
                    {
                        if (colorItems[i].yellow)
                        {
                            colorItems[i].alphaControls[k].renderColor = colorBlindMode ?
                                colorblindYellowColor : defaultYellowColor;
                        }
                        if (colorItems[i].setColor)
                        {
                            colorItems[i].alphaControls[k].renderColor = colorBlindMode ?
                                                                         colorItems[i].colorBlindColor : colorItems[i].defaultColor;
                        }

                        // Dimming exists only in colorblind mode: with dim 0.2, colorblind mode
                        // writes 0.2 and default mode writes 0.
                        colorItems[i].alphaControls[k].dimSize = colorBlindMode ? colorItems[i].dim : 0;

                        colorItems[i].alphaControls[k].SetAlpha();
                    }
                }
            }
        }
        if (blendItems != null)
        {
            for (int i = 0; i < blendItems.Length; i++)
            {
                for (int k = 0; k < blendItems[i].alphaControls.Length; k++)
                {
                    // Unlike color items, blend items update every control, whether or not it is
                    // active.
                    for (int t = 0; t < blendItems[i].alphaControls[k].blendColors.Length; t++)
                    {
                        blendItems[i].alphaControls[k].blendColors[t].blendColor = colorBlindMode ? 
                                                                                   blendItems[i].colorBlindColors[t].blendColor
                                                                                   : blendItems[i].defaultColors[t].blendColor;

                        blendItems[i].alphaControls[k].blendColors[t].dimSize = colorBlindMode ? blendItems[i].colorBlindColors[t].dimSize
                                                                                               : blendItems[i].defaultColors[t].dimSize;
                    }
                    blendItems[i].alphaControls[k].SetAlpha();
                }
            }
        }
        if (circularLockItems != null)
        {
            for (int i = 0; i < circularLockItems.Length; i++)
            {
                circularLockItems[i].script.lineMinAlpha = colorBlindMode ? circularLockItems[i].colorBlindMinAlpha :
                                                                            circularLockItems[i].defaultMinAlpha;
            }
        }
    }
}
