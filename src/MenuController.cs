using UnityEngine;

public class MenuController : MonoBehaviour {
    /// <summary>
    /// This holds the one instance that survives scene loads. It is set by the first instance to
    /// run Awake.
    /// </summary>
    public static MenuController Instance;

    void Awake()
    {
        InstantiateController();
    }

    private void InstantiateController()
    {
        //For the first time
        if (Instance == null)
        {
            //this will be the first instance
            Instance = this;

            //dont destroy our game object
            DontDestroyOnLoad(this);
        }
        else if (this != Instance)
        {
            //Destroy this instance, Destroy(Instance) will destroy Object we are attached to.
            Destroy(gameObject);
        }
    }
}
