using UnityEngine;

/// <summary>
/// Frame-by-frame animation: shows the point animationProgress (0..1) of the Animator's current
/// clip every frame.
/// </summary>
public class FBFAnimationScript : MonoBehaviour
{
    public float animationProgress;
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
        // Speed 0 stops the Animator from advancing on its own; Update sets the time directly.
        animator.speed = 0;
    }

    void Update()
    {
        animator.Play(0, 0, animationProgress);
    }
}
