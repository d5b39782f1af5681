/*
 * Loads the scene named in level, first starting the MusicController's AudioSource if that object
 * exists, but only once the tutorial's end has been reached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialText : MonoBehaviour
{
    public string level;

    public void loadLevel()
    {
        if (Camera.main.GetComponent<TutorialLevel>().endReached)
        {
            GameObject musicC = GameObject.Find("MusicController");
            if (musicC) musicC.GetComponent<AudioSource>().Play();

            SceneManager.LoadScene(level);
        }
        
    }

}
