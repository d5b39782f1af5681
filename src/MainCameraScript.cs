/*
 * Sums localLevelProgress from every SwipeStackBehaviour in progressObjects each frame, drives
 * three frame-by-frame animations from that total and moves the bloom threshold when the total is
 * exactly 10. Start caches the two backgrounds by name and the bloom effect, and caps the frame
 * rate at 60.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainCameraScript : MonoBehaviour
{

    public List<GameObject> progressObjects = new List< GameObject>();
    public bool isGlow = true;
    public float levelProgress;
    private GameObject RuinBack, ForestBack;
    public float glowSpeed = 0.03f;
    private UnityStandardAssets.ImageEffects.BloomAndFlares bloomEffect;
    private float glowTresholdOn = 0.25f;
    private float glowTresholdShine = 0.15f;
    private float glowTresholdOff = 0.55f;
    private float newbloomTreshold;

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
        RuinBack = GameObject.Find("Ruin_Back");
        ForestBack = GameObject.Find("Forest_Back");
        bloomEffect = GetComponent<UnityStandardAssets.ImageEffects.BloomAndFlares>();
        newbloomTreshold = glowTresholdOff;
    }

    // Update is called once per frame
    void Update()
    {
        levelProgress = 0;
        if(progressObjects.Count > 0) 
        { for (int i = 0; i < progressObjects.Count; i++) { levelProgress += progressObjects[i].GetComponent<SwipeStackBehaviour>().localLevelProgress; } }
        // A total between 3 and 5 maps to animation progress 0..1, so 4 gives 0.5; outside that
        // range each animation keeps its last value.
        if(levelProgress > 3 && levelProgress < 5)
        {
            RuinBack.GetComponent<FBFAnimationScript>().animationProgress = (levelProgress - 3) / 2;
            this.GetComponent<FBFAnimationScript>().animationProgress = (levelProgress - 3) / 2;
            ForestBack.GetComponent<FBFAnimationScript>().animationProgress = (levelProgress - 3) / 2;
        }


        if (levelProgress == 10)
        {
            // At exactly 10 the target is shine, or on when the threshold already equals shine;
            // otherwise the target is glowTresholdOff.
            newbloomTreshold = bloomEffect.bloomThreshold == glowTresholdShine ? glowTresholdOn : glowTresholdShine;
        }
        else { newbloomTreshold = glowTresholdOff; }

        if (newbloomTreshold != bloomEffect.bloomThreshold)
        {
            float step = Mathf.Sign(newbloomTreshold - bloomEffect.bloomThreshold);
            // The threshold moves by glowSpeed per frame, not per second, clamped to 0.25..0.55,
            // so going from 0.55 to 0.25 takes 10 frames.
            bloomEffect.bloomThreshold = Mathf.Clamp(bloomEffect.bloomThreshold + step * glowSpeed, glowTresholdOn , glowTresholdOff);

        }
    }

    /// <summary>
    /// Doubles the input and folds values between 1 and 2 back down: 0.75 → 1.5 → 0.5, and 2 → 0.
    /// </summary>
    float normalizeTwoWay(float data)
    {
        float modData = data * 2;
        if(modData > 1 && modData < 2) { modData = 1 - modData % 1; }
        if (modData == 2) { modData = 0; }
        return modData;

    }
}
