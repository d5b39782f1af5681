/*
 * Sets up and tracks the stairs level, which is either the up or down variant depending on whether
 * the glasses level has been completed. Start picks the saved progress key and the next path from
 * that flag. Every frame, Update sets the completion script's progress threshold from the magenta
 * handle's animation progress. Once the completion script reports the level done and a
 * MenuBehaviour exists, Update sends one level-complete analytics event.
 */
using System.Collections.Generic;
using UnityEngine;


public class StairsLevel : MonoBehaviour
{

    public GameObject magentaHandle;
    public loadLevelButton completeCircle;
    bool glassesCompleted;
    levelComplitedIndication completedScript;

    bool analyticsSent = false;


    MenuBehaviour menuBehaviour;

    void Start()
    {
        menuBehaviour = FindObjectOfType<MenuBehaviour>();

        // A missing key reads as 0, so a first visit counts as not completed and gets the
        // down-stairs variant.
        glassesCompleted = PlayerPrefs.GetInt("GlassesCompleted") > 0;

        completedScript = GetComponent<levelComplitedIndication>();

        if (glassesCompleted) {

            completedScript.progressKeyName = "UpStairsCompleted";

            completeCircle.pathName = "UniversityPath";

        } else {

            completedScript.progressKeyName = "DownStairsCompleted";

            completeCircle.pathName = "TrainPath";

        }

    }

    void Update()
    {
        if (glassesCompleted)
        {
         
            // Exact float matches: the threshold drops to 4 only while the handle rests exactly at
            // either end of its animation, 0 or 1.
            if (magentaHandle.GetComponent<CircularAnimation>().animationProgress == 0f || magentaHandle.GetComponent<CircularAnimation>().animationProgress == 1f)
            {   
                completedScript.progressTreshold = 4;

            } else
            {
                completedScript.progressTreshold = 5;
            }
            


        } else {

            // In the down variant, the handle must sit exactly at the midpoint, 0.5, for the
            // threshold to drop to 4.
            if (magentaHandle.GetComponent<CircularAnimation>().animationProgress == 0.5f)
            {
                completedScript.progressTreshold = 4;

            } else
            {
                completedScript.progressTreshold = 5;
            }
            
        }

        // The analyticsSent flag keeps the event to a single send per level load; without a
        // MenuBehaviour found in Start, no event is sent.
        if (completedScript.levelCompleted && !analyticsSent && menuBehaviour) {
            string map = glassesCompleted ? "UpStairs" : "DownStairs";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Both times are rounded to the nearest whole number before sending, for example 12.6
            // becomes 13.
            parameters.Add("levelTime", Mathf.RoundToInt(completedScript.levelTimer));
            parameters.Add("gameTime", Mathf.RoundToInt(menuBehaviour.gameTime));
            UnityEngine.Analytics.AnalyticsEvent.LevelComplete(map, parameters);
            analyticsSent = true;
        }

    }
}
