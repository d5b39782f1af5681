using UnityEngine;

/// <summary>
/// The menu's sound toggle. It owns PlayerPrefs SoundEnabled, and soundEnabled mirrors it for
/// MusicBehaviour.
/// </summary>
public class SoundMenuButton : MonoBehaviour
{
    public GameObject activeIcon;
    public GameObject inactiveIcon;
    private MenuBehaviour menuBehaviour;
    public bool soundEnabled;

    void Start()
    {
        // A missing key defaults sound to on, as music does; MusicBehaviour fades every source out
        // while sound is off.
        if (!PlayerPrefs.HasKey("SoundEnabled"))
        {
            PlayerPrefs.SetInt("SoundEnabled", 1);
        }

        menuBehaviour = FindObjectOfType<MenuBehaviour>();

        activeIcon.SetActive(PlayerPrefs.GetInt("SoundEnabled") == 1);
        inactiveIcon.SetActive(!activeIcon.activeSelf);
        soundEnabled = activeIcon.activeSelf;
    }

    void OnMouseDown()
    {
        PlayerPrefs.SetInt("SoundEnabled", PlayerPrefs.GetInt("SoundEnabled") != 0 ? 0 : 1);
        PlayerPrefs.Save();

        activeIcon.SetActive(PlayerPrefs.GetInt("SoundEnabled") == 1);
        inactiveIcon.SetActive(!activeIcon.activeSelf);
        soundEnabled = activeIcon.activeSelf;

        // Called after the toggle, so the click is heard only when sound has just been turned on.
        menuBehaviour.SoundHapticFeedback("ImpactHeavy");
    }
}
