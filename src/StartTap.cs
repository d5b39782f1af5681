/*
 * Runs the tap-to-start screen. After a delay, a Fire1 press starts a fade-out. A first-time
 * player is sent to the Tutorial; a returning player goes to the saved map. Once the fade square
 * is fully opaque, the script enables the menu button, starts the music (except for the Tutorial)
 * and loads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartTap : MonoBehaviour
{


    /// <summary>
    /// tapTimer is never reset, so both delays count in seconds from when this object starts.
    /// </summary>
    public float firstTapDelay = 1f;
    public float tapDelay = 0.5f;
    GameObject menuOpenButton;


    FadeAndColliderSwitch menuOpenButtonFACS;
    bool loadScane = false;
    string levelName;

    float tapTimer;

    public bool mouseDown;

    levelFadeIn levelFadeInScript;
    Renderer fadeSquareRenderer;

    GameObject musicController;

    AudioSource musicAudioSource;
    void Start()
    {


        // Found by hierarchy path; if the object is absent, the reference stays null.
        menuOpenButton = GameObject.Find("MenuController/MenuButton/OpenButton");
        if (menuOpenButton) {

            menuOpenButtonFACS = menuOpenButton.GetComponent<FadeAndColliderSwitch>();

        }

        levelFadeInScript = Camera.main.GetComponent<levelFadeIn>();
        if (levelFadeInScript) {

            fadeSquareRenderer = levelFadeInScript.fadeSquare.GetComponent<Renderer>();


        }

        musicController = GameObject.Find ("MusicController");   //plays music in Menu
		if(musicController)
		{
			musicAudioSource = musicController.GetComponent<AudioSource>();
		}

        
    }

    // Update is called once per frame
    void Update()
    {
        tapTimer += Time.deltaTime;

        {

            if (Input.GetButton("Fire1"))
            {


                // A returning player's tap is accepted after tapDelay, with a default of 0.5 s.
                // Both branches below set the same flags whether the saved map is Menu or not.
                if (PlayerPrefs.GetInt("BirdCompleted") > 0 && tapTimer >= tapDelay)
                {

                    levelName = PlayerPrefs.GetString("currentMap");


                    if (levelName == "Menu")


                    {


                        loadScane = true;



                        levelFadeInScript.isActive = true;


                    }
                    else
                    {


                        loadScane = true;

                        levelFadeInScript.isActive = true;

                    }

                } 
                else if (PlayerPrefs.GetInt("BirdCompleted") == 0 && tapTimer >= firstTapDelay)
                {

                    // Only a stored value of exactly 0 (or no key) sends the player to the
                    // Tutorial, after firstTapDelay, which defaults to 1 s.
                    levelName = "Tutorial";

                    loadScane = true;

                    levelFadeInScript.isActive = true;

                }

            }

        }

        // loadScane stays true, so this check repeats every frame until the fade completes.
        if (loadScane) {

            // The alpha must reach exactly 1, so loading waits for levelFadeIn to finish the fade.
            if(fadeSquareRenderer.material.color.a == 1)//when the screen is fully faded out, load scene, start playing!
            {   
                 menuOpenButtonFACS.isActive = true;//when started, update progress button appears.
                if(levelName != "Tutorial")
                {
                    musicAudioSource.Play();
                }
                SceneManager.LoadScene(levelName);

            }

        }

    }





    void OnMouseUp ()
	{
		// mouseDown follows whether the pointer is held on this object's collider.
		mouseDown = false;
	}
	
	void OnMouseDown ()
	{
		mouseDown = true;
	}
}
