/*
 * Shows a press-and-hold localization tutorial for non-English languages. Start hides the object
 * when the saved language is empty or EN; otherwise LoadLocalization fills the three texts from a
 * per-language resource. Each frame, while a blur source exists and the object sits at world x 0,
 * holding the press past clickTreshold ramps the camera blur toward endBlur and fades the texts
 * in, and releasing reverses both. A scene change is signalled through newSceneLoaded, which
 * refetches the camera components once the menu reports a level or map scene. Escape deactivates
 * the FadeAndColliderSwitch, except on FirstBird before BirdCompleted is saved.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System;
using LeTai.Asset.TranslucentImage;

public class LocalizationTutorial : MonoBehaviour
{
	private string language = "EN";
	public float clickTreshold = 0.2f;
	private bool mouseIsUp = true;
	private float clickTimer;
	private bool clickTimerOn = false;
	public bool isActive;
	private bool isActivePrev;
	public TextMeshPro tapHoldText;
	public TextMeshPro understandText;
	public TextMeshPro birdsText;
	public GameObject eyeIcon;
	public TextMesh eyeLabel;
	public GameObject closeButton;
	public SpriteRenderer closeButtonRefSR;
	public SpriteRenderer closeButtonBlackBoxSR;

	public TextAsset LTextSourceFile;
	public string tapHoldTextKey;
	public string understandTextKey;
	public string birdsTextKey;
	private LocalizationBehaviour localizationBehaviourCamScript;
	public TranslucentImageSource blurCamScrpt;
	public float blurInSpeed = 150f;
	public float blurOutSpeed = 200f;
	private float startBlur = 0f;
	private float endBlur = 40f;
	private float newBlurSize;
	private float blurSize;
	public float textInSpeed = 0.8f;
	public float textVelocity = 0.1f;
	public float textOutSpeed = 0.2f;
	public MenuBehaviour menuBehaviour;
	private Color color;
	[HideInInspector]
	public FadeAndColliderSwitch thisFACS;
	private SpriteRenderer eyeIconSR;
	private Vector3 startLocalPosition;
	private BirdLevel birdLevel;
	public bool newSceneLoaded = false;
	public LanguageMenu languageMenu;
	private float fontSize;
	private float characterSpacing;
	private float lineSpacing;

	// Use this for initialization
	void Start()
	{
		startLocalPosition = transform.localPosition;
		thisFACS = gameObject.GetComponent<FadeAndColliderSwitch>();

		closeButton.SetActive(false);
		understandText.color = new Color(1, 1, 1, 0);
		birdsText.color = new Color(1, 1, 1, 0);
		eyeIconSR = eyeIcon.GetComponent<SpriteRenderer>();
		// The eye icon starts with zero height, and Update later drives its scale from the blur
		// strength.
		eyeIcon.transform.localScale = new Vector3(0.45f, 0, 1);

		// PlayerPrefs.GetString returns an empty string for a missing key, so either no saved
		// language or EN hides the tutorial and returns before the tablet scaling.
		if (PlayerPrefs.GetString("language") != "" && PlayerPrefs.GetString("language") != "EN")
		{
			LoadLocalization(PlayerPrefs.GetString("language"));
		}
		else
		{
			gameObject.SetActive(false);
			return;
		}

		if(menuBehaviour.aspectRatioAndSize.tablet)
        {
			birdsText.gameObject.GetComponent<RectTransform>().localScale = Vector3.Scale(birdsText.gameObject.GetComponent<RectTransform>().localScale, new Vector3(menuBehaviour.aspectRatioAndSize.levelTextScale_iPad, menuBehaviour.aspectRatioAndSize.levelTextScale_iPad, menuBehaviour.aspectRatioAndSize.levelTextScale_iPad));
        }
	}

	public void LoadLocalization(string language)
	{
		this.language = language;
		// The language is stored even for EN, which makes Update return at once.
		if (language == "EN") { return; }

		if (language == "ZHS")
		{
			eyeLabel.fontSize = 50;
			eyeLabel.text = "中文";
        }
		else if (language == "JP")
		{
			eyeLabel.fontSize = 35;
			eyeLabel.text = "日本語";
        }		
		else if (language == "KO")
        {
			eyeLabel.fontSize = 35;
			eyeLabel.text = "한국어";
		}
		else 
        {
			eyeLabel.fontSize = 50;
			eyeLabel.text = language;
		}
			

		// The resource path repeats the code as folder and file name, for example
		// Localization/FR/FR for "FR".
		LTextSourceFile = Resources.Load("Localization/" + language + "/" + language) as TextAsset;
		setAndParseLine(tapHoldText, tapHoldTextKey);
		setAndParseLine(understandText, understandTextKey);
		setAndParseLine(birdsText, birdsTextKey);
	}

	/// <summary>
	/// Finds "*key", skips the asterisk, the key and one separator character, takes the rest up to
	/// the next newline and turns underscores into line breaks. For example, "*tap Hi_there\n" with
	/// key "tap" gives start 0+3+2=5 and the text "Hi\nthere".
	/// </summary>
	private string ParseLocalizationLine(string key)
	{
		int keyIndex = LTextSourceFile.text.IndexOf("*" + key);
		int endOfLine = LTextSourceFile.text.IndexOf("\n", keyIndex);
		return LTextSourceFile.text.Substring(keyIndex + key.Length + 2, endOfLine - (keyIndex + key.Length + 2)).Replace("_", "\n");
	}

	private void setAndParseLine(TextMeshPro textItem, string key)
    {
		fontSize = 0f;
		characterSpacing = 0f;
		lineSpacing = 0f;

		// The out parameters overwrite the zeroed fields, and only the first string of the
		// returned array is used.
		textItem.text = languageMenu.ParseLocalization(LTextSourceFile, key, false, out fontSize, out characterSpacing, out lineSpacing)[0];
		textItem.fontSize = fontSize;
		textItem.characterSpacing = characterSpacing;
		textItem.lineSpacing = lineSpacing;

	}

	private void Update()
	{
		if (language == "EN") { return; }

		if (newSceneLoaded)
        {
			if (menuBehaviour.sceneType == "level" || menuBehaviour.sceneType == "map")
            {
				birdLevel = Camera.main.GetComponent<BirdLevel>();
				blurCamScrpt = Camera.main.GetComponent<TranslucentImageSource>();
				localizationBehaviourCamScript = Camera.main.GetComponent<LocalizationBehaviour>();
				transform.localPosition = startLocalPosition;
				newSceneLoaded = false;
			}

        }

		// The tutorial animates only while its object is at world x 0 and a TranslucentImageSource
		// has been found.
		if (blurCamScrpt && transform.position.x == 0)
		{
			if (birdLevel)
			{
				// The birds hint shows only until the level's locTutDisplayed is set, and it is
				// kept at the same height as the level's birds word.
				birdsText.gameObject.SetActive(birdLevel && !birdLevel.locTutDisplayed);
				birdsText.gameObject.transform.position = new Vector3(birdsText.gameObject.transform.position.x, birdLevel.birdsWordHSScript.gameObject.transform.position.y, birdsText.gameObject.transform.position.z);
			}
			else
			{
				birdsText.gameObject.SetActive(false);
			}

			if (clickTimerOn) { clickTimer += Time.deltaTime ; }
			// The hold counts once the timer reaches clickTreshold, for example after 0.2 s;
			// OnMouseUp zeroes the timer.
			isActive = clickTimer >= clickTreshold ? true : false;

			if (isActive != isActivePrev)
			{
				// The target changes only on an edge, so newBlurSize otherwise keeps its last
				// value.
				newBlurSize = isActive ? endBlur : startBlur;
			}

			blurSize = blurCamScrpt.Strength;

			if (newBlurSize != blurSize)
			{
				// The update rate is 30 while the blur animates and 0 once it settles; the
				// close-button check below reads 0 as settled.
				blurCamScrpt.maxUpdateRate = 30f;

				float step = Mathf.Sign(newBlurSize - blurSize);
				// For example, at blurInSpeed 150 and 60 fps the blur gains 2.5 per frame and
				// reaches 40 in about 16 frames. On release, blurOutSpeed 200 clears it in 0.2 s,
				// and the clamp stops any overshoot at 0 or 40.
				blurSize += step * Time.deltaTime * (mouseIsUp ? blurOutSpeed : blurInSpeed);
				blurSize = Mathf.Clamp(blurSize, startBlur, endBlur);

				blurCamScrpt.Strength = blurSize;
				blurCamScrpt.preview = blurSize > 0;

				// Height follows the blur fraction from 0 to 1, while width starts at 0.45 and
				// reaches 1 once the fraction hits 0.55.
				eyeIcon.transform.localScale = new Vector3(Mathf.Clamp01(0.45f + Mathf.InverseLerp(0, endBlur, blurSize)), Mathf.InverseLerp(0, endBlur, blurSize), eyeIcon.transform.localScale.z);
			}
			else
			{
				blurCamScrpt.maxUpdateRate = 0f;
			}

			// The icon and label fade together with understandText.
			eyeIconSR.color = new Color(1, 1, 1, understandText.color.a);
			eyeLabel.color = new Color(1, 1, 1, understandText.color.a);

			// The close button appears only after the blur has settled at full strength, and it
			// hides once its reference sprite has faded to zero alpha.
			if (!closeButton.activeSelf && blurCamScrpt.Strength == endBlur && blurCamScrpt.maxUpdateRate == 0) { closeButton.SetActive(true); }
			if (closeButton.activeSelf && closeButtonRefSR.material.color.a == 0) { closeButton.SetActive(false); }

			closeButtonBlackBoxSR.material.color = new Color(0, 0, 0, understandText.color.a);

			fadeText(understandText, isActive ? 1f : 0f);
			fadeText(birdsText, isActive ? 1f : 0f);
		}

		isActivePrev = isActive;
	}

	void LateUpdate()
    {
		if (Input.GetKeyDown(KeyCode.Escape) && thisFACS.isActive)
		{
			// On FirstBird, Escape is ignored until the BirdCompleted key exists.
			if(SceneManager.GetActiveScene().name == "FirstBird" && !PlayerPrefs.HasKey("BirdCompleted")) { return; }
			thisFACS.isActive = false;
		}
    }

	void OnMouseDown()
	{
		clickTimerOn = true;		
		mouseIsUp = false;
	}

	void OnMouseUp()
	{
		clickTimerOn = false;
		clickTimer = 0;
		mouseIsUp = true;
		isActive = false;
	}

	private void fadeText(TextMeshPro item, float newAlpha)
    {
		
		color = item.color;

		if (newAlpha != color.a)
		{ 
			float step = Mathf.Sign(newAlpha - color.a);
		
			// Alpha changes by 1/(speed − textVelocity) per second. While held, that is
			// 1/(0.8−0.1) ≈ 1.43, so a fade-in takes about 0.7 s; after release it is 1/(0.2−0.1)
			// = 10, so a fade-out takes about 0.1 s.
			color.a += step * Time.deltaTime / ((mouseIsUp ? textOutSpeed : textInSpeed) - textVelocity);
            color.a = Mathf.Clamp01(color.a);
			item.color = color;
		}
	}

}
