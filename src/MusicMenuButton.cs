/*
 * Toggles the saved "MusicEnabled" preference on click, shows the matching icon and mirrors the
 * state in musicEnabled for other scripts to read. Start stores 1 (on) when the key is absent.
 */
using UnityEngine;

public class MusicMenuButton : MonoBehaviour
{
    public GameObject activeIcon;
    public GameObject inactiveIcon;
    private MenuBehaviour menuBehaviour;
    public bool musicEnabled;

    void Start()
    {
        
        
        if (!PlayerPrefs.HasKey("MusicEnabled"))
        {
            PlayerPrefs.SetInt("MusicEnabled",  1);
        }

        menuBehaviour = FindObjectOfType<MenuBehaviour>();
        
        activeIcon.SetActive(PlayerPrefs.GetInt("MusicEnabled") == 1 ? true : false);
        inactiveIcon.SetActive(!activeIcon.activeSelf);
        musicEnabled = activeIcon.activeSelf;
    }

    void OnMouseDown()
    {
        // Any nonzero stored value counts as on and flips to 0, while 0 flips to 1.
        PlayerPrefs.SetInt("MusicEnabled", PlayerPrefs.GetInt("MusicEnabled") != 0 ? 0 : 1);
        
        PlayerPrefs.Save();

        
        
        activeIcon.SetActive(PlayerPrefs.GetInt("MusicEnabled") == 1 ? true : false);
        inactiveIcon.SetActive(!activeIcon.activeSelf);

        musicEnabled = activeIcon.activeSelf;
        
        
        menuBehaviour.SoundHapticFeedback("ImpactHeavy");
    }
}
