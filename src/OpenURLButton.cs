/*
 * On mouse release, plays light feedback if a MenuBehaviour exists in the scene, then opens url.
 */
using UnityEngine;

public class OpenURLButton : MonoBehaviour
{
    public string url;
    private MenuBehaviour menuBehaviour;


    void Start()
    {
        menuBehaviour = FindObjectOfType<MenuBehaviour>();
    }

    void OnMouseUp()
    {
        if(menuBehaviour)
        {
            menuBehaviour.SoundHapticFeedback("ImpactLight");
        }
        Application.OpenURL(url);
    }
}
