using UnityEngine;

public class StartMusicButton : MonoBehaviour
{
    AudioSource musicController;

    // Start is called before the first frame update
    void Start()
    {

        musicController = GameObject.Find("MusicController").GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnMouseDown() {

        // Playback restarts from the beginning on each press.
        musicController.Play();

    }
}
