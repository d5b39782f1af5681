/*
 * Writes the app version and the screen size in pixels into the TextMesh once at start, as
 * "Version: <version> (<width>x<height>)".
 */
using UnityEngine;

public class VersionText : MonoBehaviour
{
    void Start()
    {
        GetComponent<TextMesh>().text = "Version: " + Application.version;
        GetComponent<TextMesh>().text += " (" + Screen.width + "x" + Screen.height + ")";
    }

    void Update()
    {
        
    }

}
