using UnityEngine;

public class StartMusicButton : MonoBehaviour
{
    AudioSource musicAudioSource;

    // Start is called before the first frame update
    void Start()
    {

        musicAudioSource = GameObject.Find("MusicController").GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnMouseDown() {

        // Playback restarts from the beginning on each press.
        musicAudioSource.Play();

    }
}
