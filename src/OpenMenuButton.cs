/*
 * On click, plays "Warning" feedback through the assigned MenuBehaviour, then opens the
 * MenuBehaviour on the menu object.
 */
using UnityEngine;

public class OpenMenuButton : MonoBehaviour
{
    public GameObject menu;
    public bool hideMenuButton;
    public MenuBehaviour menuBehaviour;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnMouseDown()
    {
        menuBehaviour.SoundHapticFeedback("Warning");
        menu.GetComponent<MenuBehaviour>().OpenMenu();
    }
}
