/*
 * Keeps one MusicController across scene loads: the first to wake persists as Instance, and any
 * later one destroys its own GameObject.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController Instance;

    void Awake()
    {
        InstantiateController();
    }

    private void InstantiateController()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != Instance)
        {
            Destroy(this.gameObject);
        }
    }
}
