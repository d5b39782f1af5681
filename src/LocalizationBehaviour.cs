/*
 * Drives the background blur on the main camera's TranslucentImageSource while localized text is
 * shown. Each frame it moves Strength from its current value toward endBlur when isActive is set
 * and toward startBlur otherwise. The speed is blurInSpeed per second, or blurOutSpeed once the
 * mouse is up. On its first Update, if the saved language is "EN", it hides every localization
 * item and disables itself.
 */
using LeTai.Asset.TranslucentImage;
using UnityEngine;

public class LocalizationBehaviour : MonoBehaviour
{
    public TranslucentImageSource blurCamScrpt;
    public bool isActive;
    bool isActivePrev;
    public float clickTreshold = 0.15f;
    float clickTimer;
    bool clickTimerOn;
    bool initialization = true;
    public float blurInSpeed = 200;
    public float blurOutSpeed = 150;
    public float endBlur = 40;
    public float startBlur;
    float newBlurSize;
    public float blurSize;

    public bool mouseIsUp;
    
    public LocalizationItem[] localizationItems;
    Color shadowColor;

    void Start ()
    {
        blurCamScrpt = Camera.main.GetComponent<TranslucentImageSource>();

        foreach (LocalizationItem item in localizationItems)
        {
            if (item.gameObject.activeSelf)
            {
                item.isActive = isActive;
                item.mouseIsUp = mouseIsUp;
            }
        }
    }
	
	void Update ()
    {
        if (initialization)
        {
            if (PlayerPrefs.GetString("language") == "EN")
            {
                foreach (LocalizationItem item in localizationItems)
                {
                    item.gameObject.SetActive(false);
                }

                enabled = false;
            }

            initialization = false;
        }

        if(isActive != isActivePrev)
        {
            // The target is chosen only when isActive changes; until the first change it stays 0.
            newBlurSize = (isActive) ? endBlur : startBlur;
        }

        blurSize = blurCamScrpt.Strength;

        if (newBlurSize != blurSize)
        {
            // maxUpdateRate is 30 while the blur is changing and 0 once it settles;
            // LocalizationButton checks for 0 to know the blur is at rest.
            blurCamScrpt.maxUpdateRate = 30.0f;

            float direction = Mathf.Sign(newBlurSize - blurSize);
            blurSize += direction * Time.deltaTime * ((mouseIsUp) ? blurOutSpeed : blurInSpeed);
            // Example: Strength 30, blurInSpeed 200 and a 0.02 s frame give 34, then 38, then 42,
            // which is clamped to endBlur 40.
            blurSize = Mathf.Clamp(blurSize, startBlur, endBlur);

            blurCamScrpt.Strength = blurSize;
            // Preview stays on only while some blur remains.
            blurCamScrpt.preview = (blurSize > 0.0f);
        }
        else
        {
            blurCamScrpt.maxUpdateRate = 0.0f;
        }

        isActivePrev = isActive;
	}
}
