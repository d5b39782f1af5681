/*
 * Keeps the stored colorblind setting, its two toggle icons and every colorblind-aware object in
 * the scene in step. Start makes sure the "ColorBlindMode" preference exists, using 0 when it is
 * absent, and shows the icon that matches its value. A press flips both the field and the stored
 * value, then SetColors pushes the new mode to every ColorblindColorChanger, ExpertMode and
 * ExpertModeMap it finds. Code elsewhere can raise newSceneLoaded so that SetColors runs once on
 * the next frame.
 */
using UnityEngine;

public class ColorBlindModeMenuButton : MonoBehaviour
{
    [System.NonSerialized]
    public bool colorBlindMode;
    /// <summary>
    /// Update clears this right after it calls SetColors, so each time it is raised the scene is
    /// recolored exactly once.
    /// </summary>
    [System.NonSerialized]
    public bool newSceneLoaded;

    public GameObject activeIcon;
    public GameObject inactiveIcon;
    private GameObject menuController;
    private bool inactive;
    private bool firstInit = true;
    private bool updateStartInit = true;

    private void Start()
    {
        if (!PlayerPrefs.HasKey("ColorBlindMode"))
        {
            PlayerPrefs.SetInt("ColorBlindMode", 0);
        }

        menuController = GameObject.Find("MenuController");
        colorBlindMode = (PlayerPrefs.GetInt("ColorBlindMode") == 1);
        activeIcon.SetActive(colorBlindMode);
        // The inactive icon always takes the opposite state of the active one, so only one of the
        // two is visible.
        inactiveIcon.SetActive(!activeIcon.activeSelf);
    }
    private void Update()
    {
        if (newSceneLoaded)
        {
            SetColors();
            newSceneLoaded = false;
        }
    }
    private void OnMouseDown()
    {
        colorBlindMode = !colorBlindMode;
        // Flips the stored value on its own instead of writing colorBlindMode: a stored 0 becomes
        // 1, and any nonzero value becomes 0.
        PlayerPrefs.SetInt("ColorBlindMode", (PlayerPrefs.GetInt("ColorBlindMode") != 0 ? 0 : 1));
        PlayerPrefs.Save();
        SetColors();
        // Toggled from the icon's current visibility, not from colorBlindMode.
        activeIcon.SetActive(!activeIcon.activeSelf);
        inactiveIcon.SetActive(!activeIcon.activeSelf);
        if (PlayerPrefs.GetInt("SoundEnabled") == 1)
        {
            menuController.GetComponent<AudioSource>().PlayOneShot(menuController.GetComponent<MenuBehaviour>().singleButtonSound, menuController.GetComponent<MenuBehaviour>().buttonSoundVol);
        }
        if (PlayerPrefs.GetInt("HapticEnabled") == 1)
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
        }
    }
    public void SetColors()
    {
        ColorblindColorChanger[] cbColoredObjs = FindObjectsOfType<ColorblindColorChanger>();
        ExpertMode[] expertModesMenus = FindObjectsOfType<ExpertMode>();
        ExpertModeMap[] expertModes = FindObjectsOfType<ExpertModeMap>();

        for (int i = 0; i < cbColoredObjs.Length; i++)
        {
            cbColoredObjs[i].SetColor(colorBlindMode);
        }
        for (int i = 0; i < expertModesMenus.Length; i++)
        {
            expertModesMenus[i].SetColorblindColor(colorBlindMode);
        }
        for (int i = 0; i < expertModes.Length; i++)
        {
            expertModes[i].SetColorblindColor(colorBlindMode);
        }
    }
}
