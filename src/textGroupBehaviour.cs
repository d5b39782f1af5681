/*
 * Scrubs a frozen Animator (speed 0) to the main camera's level progress each frame instead of
 * letting it play.
 */
using UnityEngine;
using UnityEngine.UI;

public class textGroupBehaviour : MonoBehaviour
{
    private Animator animator;
    public Slider slider;
    public float progressCounter;
    public int[] animationKeys;
    private float animationProgress;
    public float amountOfFrames;

    void Start()
    {
        animator = GetComponent<Animator>();
        animator.speed = 0f;
        animator.Play(0, 0, 0);
    }
    
    void Update ()
    {
        progressCounter = Camera.main.GetComponent<MainCameraScript>().levelProgress;

        // Progress is snapped to whole frames, then divided by amountOfFrames and the key count.
        // With 30 frames and 4 keys, progress 1.5 gives frame 45 and time 0.375, and progress 4
        // reaches the end.
        animationProgress = getFrame(progressCounter) / amountOfFrames / animationKeys.Length;
        animator.Play(0, 0, animationProgress);
        
    }

    float getFrame(float progress) // animation progress to int
    {
        return Mathf.RoundToInt(progress * amountOfFrames);
    }
}
