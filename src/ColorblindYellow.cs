/*
 * Writes either a colorblind color or a default color to the AlphaControl on the same object when
 * SetColor is called; Start looks up that AlphaControl.
 */
using UnityEngine;

//This script sets builds yellow color for Colorblind mode
public class ColorblindYellow : MonoBehaviour
{
    [HideInInspector]
    public Color cbYColor = new Color(255, 255, 0); //ffff00
    public bool cbMode = true;

    public Color defaultColor;
    private AlphaControl aControl;
    private bool initialize;

    private void Start()
    {
        aControl = GetComponent<AlphaControl>();
    }
    private void Update()
    {
    }
    public void SetColor(bool colorBlindMode)
    {
        aControl.renderColor = colorBlindMode ? cbYColor : defaultColor;
    }
}
