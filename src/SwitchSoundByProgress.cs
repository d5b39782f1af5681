/*
 * Each frame, disables the AudioSource on this GameObject while the linked CircularAnimation's
 * progress is within the start and end keys, and enables it otherwise.
 */
using UnityEngine;

public class SwitchSoundByProgress : MonoBehaviour
{
    public CircularAnimation controlHandle;
    public float startProgKey = 0.25f;
    public float endProgKey = 0.5f;

    AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        // Both bounds are inclusive, so the default keys silence sound from 0.25 through 0.5; if
        // startProgKey exceeds endProgKey, sound never switches off.
        if (controlHandle.animationProgress >= startProgKey && controlHandle.animationProgress <= endProgKey)
        {
            audioSource.enabled = false;
        }
        else
        {
            audioSource.enabled = true;
        }
    }
}
