using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// On map icons and on each level's complete circle. A tap (or Escape in a level, unless
/// escDisabled) fades the screen and, at full fade, loads levelName after saving what the next
/// scene reads.
/// </summary>
public class loadLevelButton : MonoBehaviour
{
    public string levelName;
    public string pathName; // Map path revealed once on arrival.
    public float mapStartPoint; // Map camera glides from here to mapEndPoint; equal points mean no scrolling.
    public float mapEndPoint;
    public bool levelCompleted; // Written every frame by MapGlobal.
    public bool secondEndCompleted; // Written every frame by MapGlobal.
    public bool escDisabled; // Set while AboutExpertModeBox is open.

    private bool loadScene;
    private bool menuWasOpen; // As the frame began: the Escape that closes the menu does not also leave.
    private MenuBehaviour menuBehaviour;
    private HiddenStoryBehaviour hiddenStoryBehaviour;

    void Start()
    {
        menuBehaviour = FindObjectOfType<MenuBehaviour>();
        hiddenStoryBehaviour = FindObjectOfType<HiddenStoryBehaviour>();
    }

    void Update()
    {
        // The icon's start or end state follows levelCompleted.
        if (GetComponent<map_level_warp>()) { GetComponent<map_level_warp>().levelCompleted = levelCompleted; }

        // As in LastBirdLevelEnd, Escape leaves the level only while the menu and the hidden story
        // are closed (their own Escape closes them), whichever script the engine updates first.
        if (Input.GetKeyDown(KeyCode.Escape) && !escDisabled && menuBehaviour.sceneType == "level" && !menuWasOpen && !menuBehaviour.isOpen && !hiddenStoryBehaviour.isOpen)
        {
            OnMouseUp();
        }

        if (loadScene && Camera.main.GetComponent<levelFadeIn>().fadeSquare.GetComponent<Renderer>().material.color.a == 1)
        {
            if (System.Array.IndexOf(menuBehaviour.mapKeys, levelName) != -1)
            {
                PlayerPrefs.SetString("currentMap", levelName);
                PlayerPrefs.SetInt(levelName + "Reached", 1);
                PlayerPrefs.SetString("currentPath", pathName);
                PlayerPrefs.SetInt("changePathBool", 1);
                PlayerPrefs.SetFloat("mapStartPoint", mapStartPoint);
                PlayerPrefs.SetInt("moveMapOnStart", 1);
                PlayerPrefs.SetFloat("moveMapFromPoint", mapStartPoint);
                PlayerPrefs.SetFloat("moveMapToPoint", mapEndPoint);
            }
            // Read by LastBirdLevelEnd to go back where the player came from.
            PlayerPrefs.SetString("prevScene", SceneManager.GetActiveScene().name);
            PlayerPrefs.SetFloat("prevMapCamPos", Camera.main.transform.position.y);
            PlayerPrefs.Save();

            SceneManager.LoadScene(levelName);
            loadScene = false;
        }
    }

    void LateUpdate()
    {
        menuWasOpen = menuBehaviour && menuBehaviour.isOpen;
    }

    void OnMouseUp()
    {
        Camera.main.GetComponent<levelFadeIn>().isActive = true;
        loadScene = true;
    }
}
