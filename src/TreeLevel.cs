using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Advances the tree level by stages keyed on whole-number levelProgress values. Stage changes
/// happen only while Fire1 is not held.
/// </summary>
public class TreeLevel : MonoBehaviour
{

    public GameObject treeGreen;
    public GameObject treeYellow;
    public GameObject treeCyan;
    public GameObject treeRed;

    //these are the actual blocks
    public GameObject treeGreenPart;
    public GameObject treeYellowPart;
    public GameObject treeYellowCircle;
    public GameObject treeCyanPart;
    public GameObject treeRedPart;

    LevelMainProgress levelMainProgressScript;
    float globalLevelProgress;

    FadeAndColliderSwitch treeYellowFACS;
    FadeAndColliderSwitch treeGreenFACS;
    FadeAndColliderSwitch treeCyanFACS;
    FadeAndColliderSwitch treeRedFACS;

    bool skipUpdate;

    void Start()
    {
        levelMainProgressScript = GetComponent<LevelMainProgress>();

        treeYellowFACS = treeYellow.GetComponent<FadeAndColliderSwitch>();
        treeGreenFACS = treeGreen.GetComponent<FadeAndColliderSwitch>();

        treeCyanFACS = treeCyan.GetComponent<FadeAndColliderSwitch>();
        treeRedFACS = treeRed.GetComponent<FadeAndColliderSwitch>();
    }

    void Update()
    {
        // Set after the final stage, and stops all further work in this script.
        if (skipUpdate) return;
        
        globalLevelProgress = levelMainProgressScript.levelProgress;

        if (!Input.GetButton("Fire1"))
        {
            // treeRedFACS.isActive separates the first phase, progress 1 to 3, from the final
            // phase at progress 4.
            if (!treeRedFACS.isActive)
            {
                // These are exact float comparisons, so levelProgress has to land on whole
                // numbers.
                if (globalLevelProgress == 1)
                    treeYellowFACS.isActive = true;

                if (globalLevelProgress == 2)
                    treeCyanFACS.isActive = true;

                if (globalLevelProgress == 3)
                {
                    // This branch turns treeGreenFACS off, so it runs only once. The parts leave
                    // the fade lists before their groups are deactivated, and
                    // saveItemsScriptsLinks is called after each list change.
                    if (treeGreenFACS.isActive)
                    {
                        treeYellowFACS.fadeObjects.Remove(treeYellowPart);
                        treeYellowFACS.saveItemsScriptsLinks();
                        treeGreenFACS.fadeObjects.Remove(treeGreenPart);
                        treeGreenFACS.saveItemsScriptsLinks();
                        treeYellowFACS.isActive = false;
                        treeGreenFACS.isActive = false;
                    }

                    // Returns each frame until the circle's relativeAlpha is exactly 0. The steps
                    // below then run once, because activating treeRedFACS sends later frames to
                    // the else branch.
                    if (treeYellowCircle.GetComponent<AlphaControl>().relativeAlpha != 0f)
                        return;

                    //here we replace current main object with a new one (we remove previous ones and add new)
                    //this is done by the changing the object reference on the CircularObjectController instance of cyan

                    treeCyan.GetComponent<CircularObjectController>().linkedObjects.Remove(treeGreen);
                    // List.Remove drops only the first matching entry.
                    treeCyan.GetComponent<CircularObjectController>().reverseMove.Remove(false);

                    treeRedFACS.isActive = true;

                    //the point to is pretty awkward, we set the maximum progress from here, it is not made for that actually
                    //it just has the progress reference to the main progress object, but nothing rather than that
                    levelMainProgressScript.progressOffset = 2;

                    levelMainProgressScript.progressObjects.Remove(treeGreen);
                    levelMainProgressScript.progressObjects.Remove(treeYellow);

                    //not linked to factors so modifying from here
                    treeGreen.GetComponent<AudioSource>().mute = true;
                    treeCyan.GetComponent<AudioSource>().mute = false;
                }
            }
            else
            {
                if (globalLevelProgress == 4)
                {
                    treeCyanFACS.fadeObjects.Remove(treeCyanPart);
                    treeCyanFACS.saveItemsScriptsLinks();
                    treeRedFACS.fadeObjects.Remove(treeRedPart);
                    treeRedFACS.saveItemsScriptsLinks();
                    treeCyanFACS.isActive = false;
                    treeRedFACS.isActive = false;

                    // This is the final stage; nothing runs after it.
                    skipUpdate = true;
                }
            }
        }
    }
}
