/*
 * Handles the title screen each frame: Escape quits, the menu button's fade switch is held
 * inactive while hideMenuButton is set, and local music stops while startTap reports a press.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class TitleMainScript : MonoBehaviour
{
    public float fadeSpeed = 0.01f;

    //hide menu button after level compite?
    public bool hideMenuButton = true;

    public AudioSource sound;

    public GameObject openMenuButton;
    public GameObject localMusic;

    MusicBehaviour localMusicBehaviour;

    FadeAndColliderSwitch openMenuButtonFACS;

    public StartTap startTap;

    void Start()
    {
        if (openMenuButton)
            openMenuButtonFACS = openMenuButton.GetComponent<FadeAndColliderSwitch>();

        if (localMusic)
            localMusicBehaviour = localMusic.GetComponent<MusicBehaviour>();
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();

        if (openMenuButton && hideMenuButton)
        {
            openMenuButtonFACS.isActive = false;
        }
        
        // startTap has no null check, so it must be assigned; the stop call repeats on every frame
        // the press lasts.
        if (startTap.mouseDown && localMusicBehaviour)
        {
            localMusicBehaviour.StopMusic();
        }
    }
}
