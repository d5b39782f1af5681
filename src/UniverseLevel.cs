/*
 * Steps the universe level's root Animator through its parts from the shared level progress. The
 * Animator is off from Start until progress reaches 3 on a release. That ends the atom part,
 * zeroes the yellow and cyan circle alphas and sets atomEnded. Progress 4 sets yellowCyanStart, 5
 * or more turns the Animator off again, and 6 disables the fade scripts on the three particle
 * objects. Once the atom part is over, pressing the particles word or finding its collider
 * disabled sets particlesStart.
 */
using UnityEngine;

public class UniverseLevel : MonoBehaviour
{
    public GameObject particlesWord;
    float globalLevelProgress;

    public GameObject rootObject;
    public GameObject levelText;

    public GameObject atom;
    GameObject atomCyan;
    GameObject atomRed;
    GameObject atomYellow;

    GameObject particles;
    GameObject particlesCyan;
    GameObject particlesRed;
    GameObject particlesYellow;


    bool atomLevelPart = true;
    bool particlesLevelPart;
    bool fadeScriptsDisables;

    public AlphaControl pYellowCircleAC;
    public AlphaControl pCyanCircleAC;

    // Use this for initialization
    void Start ()
    {

        rootObject.GetComponent<Animator>().enabled = false;
    }

    // Update is called once per frame
    void Update ()
    {
        globalLevelProgress = GetComponent<LevelMainProgress>().levelProgress;

        if (!atomLevelPart && !particlesLevelPart && particlesWord.GetComponent<ParticlesWordMouseDetection>().mouseDown)
        {
            rootObject.GetComponent<Animator>().SetBool("particlesStart", true);
        }

        if (!atomLevelPart && !particlesLevelPart && !particlesWord.GetComponent<BoxCollider2D>().enabled)
        {
            rootObject.GetComponent<Animator>().SetBool("particlesStart", true);
        }
        
        // These checks run only while Fire1 is not held, after a swipe is released. They compare
        // exact values, so they fire only when levelProgress holds a whole number.
        if (!Input.GetButton("Fire1"))
        {
            if (globalLevelProgress == 3 && atomLevelPart)
            {
                atomLevelPart = false;
                rootObject.GetComponent<Animator>().enabled = true;
                rootObject.GetComponent<Animator>().SetBool("atomEnded", true);
                // Only the first FadeAndColliderSwitch on the atom is turned off.
                atom.GetComponents<FadeAndColliderSwitch>()[0].isActive = false;
                pYellowCircleAC.renderAlpha = 0;
                pCyanCircleAC.renderAlpha = 0;
            }

            if (globalLevelProgress == 4)
            {
                rootObject.GetComponent<Animator>().enabled = true;
                rootObject.GetComponent<Animator>().SetBool("yellowCyanStart", true);
            }

            if (globalLevelProgress >= 5)
            {
                rootObject.GetComponent<Animator>().enabled = false;
            }

            if (globalLevelProgress == 6)
            {
                GameObject.Find("RootObject/Particles/PCyan").GetComponent<FadeAndColliderSwitch>().enabled = false;
                GameObject.Find("RootObject/Particles/PRed").GetComponent<FadeAndColliderSwitch>().enabled = false;
                GameObject.Find("RootObject/Particles/PYellow").GetComponent<FadeAndColliderSwitch>().enabled = false;
            }
        }
    }
}
