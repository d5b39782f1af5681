using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent menu on the "MenuController" object, beside the AudioSource that button sounds
/// play on. The menu is on screen when menuContainer sits at world x 0 and off screen at x -17.
/// </summary>
public class MenuBehaviour : MonoBehaviour
{
    public GameObject menuContainer;
    public GameObject openButton; // Carries a FadeAndColliderSwitch.
    public GameObject closeButton; // Its Collider2D is on only while the menu can be closed.
    public GameObject mapButton;
    public GameObject restartLevelButton;
    public GameObject[] fadeObjects; // Menu items; their colliders are on only while the menu is open.
    public Collider2D[] allColliders; // Switched off while the hidden story covers the menu.
    public Collider2D collidersMask; // Catches taps meant for the menu while the hidden story is open.

    public string[] mapKeys; // Names of the map scenes.
    public string sceneType; // "title", "map" or "level", set on every scene load.
    public bool isOpen;
    public float gameTime; // Seconds played, across scenes.

    public AudioClip singleButtonSound;
    public float buttonSoundVol = 1f;

    public LanguageMenu languageMenu;
    public localizationArea localizationAreaScript;
    public LocalizationTutorial localizationTutorial;
    public AspectRatioAndSize aspectRatioAndSize;
    public ExpertModeMenuButton expertModeMenuButton;

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void Update()
    {
        gameTime += Time.deltaTime;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        sceneType = scene.name == "Title" ? "title" : System.Array.IndexOf(mapKeys, scene.name) != -1 ? "map" : "level";

        // Each of these reads and clears its own flag on its next Update.
        localizationAreaScript.newSceneLoaded = true;
        localizationTutorial.newSceneLoaded = true;
        ColorBlindModeMenuButton colorBlindModeMenuButton = FindObjectOfType<ColorBlindModeMenuButton>();
        if (colorBlindModeMenuButton) { colorBlindModeMenuButton.newSceneLoaded = true; }
    }

    public void OpenMenu()
    {
        menuContainer.transform.position = new Vector3(0, menuContainer.transform.position.y, menuContainer.transform.position.z);
        isOpen = true;
        openButton.GetComponent<FadeAndColliderSwitch>().isActive = false;
        closeButton.GetComponent<Collider2D>().enabled = true;
        SwitchFadeObjectsColliders(true);
    }

    /// <summary>
    /// true comes only from MenuButtons, for a close right before a scene load; both closes do the same.
    /// </summary>
    public void CloseMenu(bool beforeSceneLoad)
    {
        closeMenuBeforeHiddenStory();
        openButton.GetComponent<FadeAndColliderSwitch>().isActive = true;
    }

    /// <summary>
    /// Closes the menu but leaves the open button hidden, as the hidden story covers the screen.
    /// </summary>
    public void closeMenuBeforeHiddenStory()
    {
        menuContainer.transform.position = new Vector3(-17, menuContainer.transform.position.y, menuContainer.transform.position.z);
        isOpen = false;
        closeButton.GetComponent<Collider2D>().enabled = false;
        SwitchFadeObjectsColliders(false);
    }

    private void SwitchFadeObjectsColliders(bool state)
    {
        foreach (GameObject fadeObject in fadeObjects)
        {
            // Not every menu item has a collider.
            if (fadeObject.GetComponent<Collider2D>()) { fadeObject.GetComponent<Collider2D>().enabled = state; }
        }
    }

    public void SwitchAllColliders(bool state)
    {
        foreach (Collider2D menuCollider in allColliders) { menuCollider.enabled = state; }
    }

    public void SwitchCollidersMask(bool state)
    {
        collidersMask.enabled = state;
    }

    /// <summary>
    /// Plays the button sound if SoundEnabled is 1 and triggers the haptic type named by feedbackType
    /// ("ImpactLight", "ImpactHeavy", "Warning", ...) if HapticEnabled is 1.
    /// </summary>
    public void SoundHapticFeedback(string feedbackType)
    {
        if (PlayerPrefs.GetInt("SoundEnabled") == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(singleButtonSound, buttonSoundVol);
        }
        if (PlayerPrefs.GetInt("HapticEnabled") == 1)
        {
            iOSHapticFeedback.Instance.Trigger(System.Enum.Parse<iOSHapticFeedback.iOSFeedbackType>(feedbackType));
        }
    }
}
