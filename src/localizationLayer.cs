/*
 * Blurs and darkens a mesh material while the object is pressed for at least clickTreshold
 * seconds, easing _BlurSize and _Lightness toward their targets each frame and back after release.
 * Start first turns the literal "\n" pairs in the localization strings into line breaks and sets
 * the starting blur.
 */
using UnityEngine;

public class localizationLayer : MonoBehaviour
{

	public float clickTreshold = 0.1f;
	public float textSpeed = 0.65f;
	public float textVelocity = 0.1f;
	public float textOutSpeed = 0.2f;
	public float maxAlpha = 1f;
	public float blurSpeed = 0.15f;
	public float endBlur = 8f;
	public float endLightness = -0.25f;
	public MeshRenderer blurMesh;
	public TextAnimation englishText;

	public string[] localization;

	public bool isActive;
	private bool isActivePrev;
	private float clickTimer;
	private bool clickTimerActive;
	private float textAcceler;

	private float newAlpha;
	private float newBlurSize;
	private float newLightness;
	public float minAlpha;
	public float startBlur;
	public float startLightness;
	private bool mouseIsUp;

	// Use this for initialization
	void Start()
	{
		for (int i = 0; i < localization.Length; i++)
		{
			localization[i] = localization[i].Replace("\\n", "\n");
        }
        isActivePrev = isActive;
        // Start sets the alpha and blur targets from the initial isActive value, so an object
        // placed active begins fully blurred.
        newAlpha = isActive ? maxAlpha : minAlpha;
        newBlurSize = isActive ? endBlur : startBlur;
		blurMesh.material.SetFloat("_BlurSize", newBlurSize);
	}
	
	void Update()
	{
		if (clickTimerActive) { clickTimer += Time.deltaTime ;}
		// Becomes true after the hold lasts clickTreshold (0.1 s by default), and false again once
		// OnMouseUp zeroes the timer.
		isActive = clickTimer >= clickTreshold ? true : false;

		

		if (isActive != isActivePrev)
		{
			// Targets change only on an edge, and each one holds until the next change.
			newAlpha = isActive ? maxAlpha : minAlpha;
			newBlurSize = isActive ? endBlur : startBlur;
			newLightness = isActive ? endLightness : startLightness;
		}

		changeBlur(blurMesh);

		isActivePrev = isActive;


		
	}

	private void changeBlur(MeshRenderer mesh)
    {
		float blurSize = mesh.material.GetFloat("_BlurSize");
		if (newBlurSize != blurSize)
		{
			float step = Mathf.Sign(newBlurSize - blurSize);
			// The blur changes by 1/blurSpeed per second, which is about 6.7 with the default
			// 0.15, so going from 0 to 8 takes roughly 1.2 s.
			blurSize += step * Time.deltaTime / blurSpeed;
			blurSize = Mathf.Clamp(blurSize, startBlur, endBlur);
			mesh.material.SetFloat("_BlurSize", blurSize);
		}

		float lightness = mesh.material.GetFloat("_Lightness");

		if (newLightness != lightness)
		{
			// Moves toward its target as the blur does, clamped between startLightness and
			// endLightness in either order (by default the end, -0.25, lies below the start).
			float step = Mathf.Sign(newLightness - lightness);
			// With the defaults the lightness changes by 1/(0.65−0.1) ≈ 1.8 per second, so a swing
			// of 0.25 takes about 0.14 s.
			lightness += step * Time.deltaTime / (textSpeed - textVelocity);
			lightness = startLightness <= endLightness ? Mathf.Clamp(lightness, startLightness, endLightness) : Mathf.Clamp(lightness, endLightness, startLightness);
			mesh.material.SetFloat("_Lightness", lightness);
		}
	}

    void OnMouseDown()
    {
        mouseIsUp = false;
        clickTimerActive = true;
    }

    void OnMouseUp()
	{
        mouseIsUp = true;
        clickTimerActive = false;
        clickTimer = 0;
        // Release cancels the hold at once, and the next Update starts easing back to the start
        // values.
        isActive = false;
	}


}
