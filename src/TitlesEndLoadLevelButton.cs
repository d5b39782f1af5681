/*
 * Mutes the global music at Start when sound is enabled. On click it unmutes the music and sends
 * an analytics event carrying the rounded game time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class TitlesEndLoadLevelButton : MonoBehaviour
{
    MusicBehaviour globalMusicScript;
    GameObject menuController;
    
    void Start()
    {
        menuController = GameObject.Find("MenuController");
        globalMusicScript = GameObject.Find("MusicController").GetComponent<MusicBehaviour>();

        if (globalMusicScript)
        {
            // GetInt returns 0 for a missing key, so sound counts as disabled until the preference
            // is set.
            if (PlayerPrefs.GetInt("SoundEnabled") == 1)
                globalMusicScript.Mute(true, 0.004f, 0f);
        }
    }

    void Update()
    {
    }

    void OnMouseUp()
    {
        // Start muted the music only with sound enabled, so only then is it unmuted; the analytics
        // event below is sent either way.
        if (PlayerPrefs.GetInt("SoundEnabled") == 1 && globalMusicScript)
            globalMusicScript.Mute(false, 0.003f, 3.5f);
        
        string eventName = "endReached";
        
        string param1 = "gameTime";

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // RoundToInt rounds halves to even: 125.5 becomes 126 and 124.5 becomes 124.
        parameters.Add(param1,Mathf.RoundToInt(menuController.GetComponent<MenuBehaviour>().gameTime));
        AnalyticsEvent.Custom(eventName, parameters);
    }
}
