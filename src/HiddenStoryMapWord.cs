/*
 * Shows the overlay text and rectangle only while the PlayerPrefs value stored under the word's
 * name plus "FoundState" is above zero. The value is rechecked every frame, and an empty name
 * leaves found as it was.
 */
using UnityEngine;

public class HiddenStoryMapWord : MonoBehaviour {
    public string hiddenStoryWordName;
    public bool found;
    public GameObject overText, overRect;
    
    void Start() {
        if(hiddenStoryWordName != ""){
            found = PlayerPrefs.GetInt(hiddenStoryWordName + "FoundState") > 0 ? true : false;
        }
    }
    
    void Update() {
        if(hiddenStoryWordName != ""){
            found = PlayerPrefs.GetInt(hiddenStoryWordName + "FoundState") > 0 ? true : false;
        }

        if(overRect){
            overRect.SetActive(found);
        }

        if(overText){
            overText.SetActive(found);
        }

    }
}
