using UnityEngine;

/// <summary>
/// Screen fade on Camera.main. While isActive the square's material alpha rises to exactly 1 (the
/// callers load their scene then); otherwise, as at scene start, it falls to exactly 0.
/// </summary>
public class levelFadeIn : MonoBehaviour
{
    public GameObject fadeSquare;
    public bool isActive;
    public float speed = 0.5f; // Seconds for one full fade.

    void Update()
    {
        Renderer fadeSquareRenderer = fadeSquare.GetComponent<Renderer>();
        Color color = fadeSquareRenderer.material.color;
        // Clamp01 returns the bound exactly, so the callers' `a == 1` and `a == 0` checks are met.
        color.a = Mathf.Clamp01(color.a + (isActive ? 1 : -1) * Time.deltaTime / speed);
        fadeSquareRenderer.material.color = color;
    }
}
