/*
 * Quits the application when a press that began on this collider is released.
 */
using UnityEngine;

public class ExitGameButton : MonoBehaviour
{
    private void OnMouseUp()
    {
        Application.Quit();
    }
}
