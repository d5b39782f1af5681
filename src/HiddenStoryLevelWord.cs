/*
 * Drives a hidden-story word in one of two modes. In level mode the word's collider opens only
 * while the level's progress equals progressKey; a click marks it found in PlayerPrefs, plays the
 * pickup line animation, raises the hidden story's unread counter and, on the very first pick,
 * sends an analytics event. In part mode (isHSPart) the component is a fragment inside the hidden
 * story: it registers with its page button, mirrors alphaRef's alpha into its parts, and marks
 * itself read once it is found, fully visible and its page is the one the camera has settled on.
 * In map scenes the word just shows as found or not and Update does nothing. Saved state is keyed
 * by hiddenStoryWordName plus "FoundState" or "_isRead".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class HiddenStoryLevelWord : MonoBehaviour {
  public string hiddenStoryPart;
  public string levelName;
  public string hiddenStoryWordName;
  public bool found = false;
  private bool found_prev = false;
  public bool isRead = false;
  private bool isRead_prev = false;
  /// <summary>
  /// Level progress at which the word can be clicked; progressKeyOutStep is the half-width of the
  /// blink window, so with key 3 and step 0.5 Blink is on from progress 2.5 to 3.5 while the
  /// collider opens only at exactly 3.
  /// </summary>
  public float progressKey;
  public float progressKeyOutStep = 0.5f;
  public Collider2D wordCollider;
  public GameObject overText;
  public GameObject mainText;
  public GameObject overRect;
  public GameObject alphaRef;
  private SpriteRenderer alphaRef_SR;
  private SpriteRenderer overRect_SR;
  private AlphaControl hsPartsRef_R;
  public WordPickupLine pickupAnimScript;
  public bool pickupVerticalAnim;
  public Color pickupAnimColor;
  public float refAlpha;
  /// <summary>
  /// Multiplied with alphaRef's alpha and blinkAlphaMultiplier to give the alpha written into
  /// overRect and overText.
  /// </summary>
  public float localAnimAlpha;
  private LevelMainProgress progressScript;
  private float globalProgress;
  private Animator animator;
  public Animator textAnimator;
  public Color refColor;
  public bool useCustomColor;
  public Color customBlinkColor;
  private Color originalColor;
  public GameObject hiddenStoryWord;
  [HideInInspector]
  public GameObject hiddenStory;
  [HideInInspector]
  public GameObject menuOpenButton;
  [HideInInspector]
  public GameObject menuController;
  public GameObject dLevelModificator;
  public float modificatorProgress;

  public bool onMap;
  public bool isHSPart;
  public bool autoName;
  
  public List<GameObject> hsParts = new List<GameObject>();
  public string sortingLayer = "Top";
  public int sortingOrder = 52;
  public FadeAndColliderSwitch localFader;
  public GameObject pageButton;
  public bool hiddenStoryIsVisible = false;
  public bool hiddenStoryOpen = false;

  private HSPageButton hsPageButtonScript;
  private Renderer overRectRenderer;
  private Renderer overTextRenderer;
  private Renderer hsPartRenderer;
  private Color color;
  /// <summary>
  /// Starting both at -1 means the first computed alpha, which is in 0..1, always differs from the
  /// previous value and is written on the first frame.
  /// </summary>
  public float transposedAlpha = -1f;
  private float transposedAlpha_prev = -1f;
  public float blinkAlphaMultiplier = 1f;
  void Start () {
    // Both alphaRef and overRect are read here without a check, so both must be assigned.
    alphaRef_SR = alphaRef.GetComponent<SpriteRenderer> ();
    overRect_SR = overRect.GetComponent<SpriteRenderer> ();

    if (overRect) {
      overRectRenderer = overRect.GetComponent<Renderer> ();
    }
    if (overText) {
      overTextRenderer = overText.GetComponent<Renderer> ();
    }
    
    if (isHSPart) {
      if (pageButton) {
        hsPageButtonScript = pageButton.GetComponent<HSPageButton> ();
        hsPageButtonScript.hiddenStoryParts.Add (this.gameObject);
      }
      localFader = GetComponent<FadeAndColliderSwitch> ();
      // This runs before found and isRead are loaded below, so it uses their inspector values;
      // Update sets the fader from the loaded state afterwards.
      localFader.isActive = (found && isRead) ? true : false;

      if (autoName) {
        hiddenStoryWordName = this.name;
      }

      // A missing key reads as 0, so a word with no saved state starts not found and unread.
      found = (PlayerPrefs.GetInt (hiddenStoryWordName + "FoundState") > 0) ? true : false;
      isRead = (PlayerPrefs.GetInt (hiddenStoryWordName + "_isRead") > 0) ? true : false;

      if (alphaRef) {
        SetLayer (alphaRef, sortingLayer, sortingOrder + 2);
      }

      // Parts are collected as overText, mainText, overRect, so hsParts[0] is the first of these
      // present and its AlphaControl is the one Update checks for drift.
      if (overText) {
        hsParts.Add (overText);
      }

      if (mainText) {
        hsParts.Add (mainText);
        SetLayer (mainText, sortingLayer, sortingOrder + 1);
      }
      
      if (overRect) {
        hsParts.Add (overRect);
      }
      SetLayer (overRect, sortingLayer, sortingOrder);

      if (hsParts[0]) {
        hsPartsRef_R = hsParts[0].GetComponent<AlphaControl> ();
      }
      for (int i = 0; i < hsParts.Count; i++) {
        SetAlpha (hsParts[i], alphaRef_SR.color.a);
      }

      if (hsParts.Count != 0) {
        foreach (GameObject item in hsParts) {
          // Only parts with a TextMesh or SpriteRenderer are faded; the fader's links are saved
          // once after the list is complete.
          if (item.GetComponent<TextMesh> () || item.GetComponent<SpriteRenderer> ()) {
            localFader.fadeObjects.Add (item);
          }

          // This resets every part to the base order, which is why the offsets are reapplied
          // below: with the default 52, overRect stays at 52, mainText goes to 53 and overText to
          // 54 so text draws over the rectangle.
          SetLayer (item, sortingLayer, sortingOrder);
        }
      }
      localFader.saveItemsScriptsLinks ();

      if (overText) {
        SetLayer (overText, sortingLayer, sortingOrder + 2);
      }

      if (mainText) {
        SetLayer (mainText, sortingLayer, sortingOrder + 1);
      }

      if (overRect) {
        SetLayer (overRect, sortingLayer, sortingOrder);
      }
      // Part mode stops here and skips the scene lookups and map handling used by level words.
      return;
    }

    if (overRect) {
      // Kept so the rectangle can return to its own colour after a custom blink colour.
      originalColor = overRect_SR.color;
    }
    
    hiddenStory = GameObject.Find ("HiddenStory");
    hiddenStoryWord = GameObject.Find (hiddenStoryWordName);
    menuOpenButton = GameObject.Find ("MenuController/OpenButton");
    menuController = GameObject.Find ("MenuController");

    wordCollider = GetComponent<Collider2D> ();
    animator = gameObject.GetComponent<Animator> ();

    progressScript = Camera.main.GetComponent<LevelMainProgress> ();

    if (!wordCollider)
      wordCollider = GetComponent<Collider2D> ();

    found = (PlayerPrefs.GetInt (hiddenStoryWordName + "FoundState") > 0) ? true : false;

    // In these map scenes a found word is shown at full alpha and an unfound one hidden; Update
    // then returns at once.
    if (SceneManager.GetActiveScene ().name == "ParkMap" ||
        SceneManager.GetActiveScene ().name == "GateMap" ||
        SceneManager.GetActiveScene ().name == "CityMap" ||
        SceneManager.GetActiveScene ().name == "TrainMap" ||
        SceneManager.GetActiveScene ().name == "StairsMap" ||
        SceneManager.GetActiveScene ().name == "LocationMap" ||
        SceneManager.GetActiveScene ().name == "BrainMap" ||
        SceneManager.GetActiveScene ().name == "UniversityMap") {
      onMap = true;
      if (overRect) {
        SetAlpha (overRect, found ? 1 : 0);
      }
      if (overText) {
        SetAlpha (overText, found ? 1 : 0);
      }
    }
  }
  

  void Update () {
    if (onMap) {
      return;
    }

    if (isHSPart) {
      // Alpha is rewritten only when the first part's relativeAlpha has drifted from the
      // reference, rather than on every frame.
      if (hsPartsRef_R && hsPartsRef_R.relativeAlpha != alphaRef_SR.color.a) {
        for (int i = 0; i < hsParts.Count; i++) {
          SetAlpha (hsParts[i], alphaRef_SR.color.a);
        }
      }

      // Once read and not mid-fade, found is forced to match and the fader kept on; otherwise an
      // unfound part with an active fader is switched off and all its parts zeroed.
      if (isRead && !localFader.fading) {
        if (!localFader.isActive || found != isRead) {
          found = isRead;
          localFader.isActive = true;
        }
      } else if (!found && localFader.isActive) {
        localFader.isActive = false;
        foreach (GameObject item in hsParts) {
          SetAlpha (item, 0f);

        }
      }

      // The word counts as read when it is found but unread, the reference is fully opaque, and
      // the camera container sits exactly on this page's point, which is also the nearest point,
      // meaning the view has settled on this page.
      if (!isRead && found && alphaRef_SR.color.a == 1 && pageButton && hsPageButtonScript.hsCamController.containerPos.x == hsPageButtonScript.hsCamController.points[hsPageButtonScript.pageIndex] &&
          hsPageButtonScript.hsCamController.points[hsPageButtonScript.pageIndex] == hsPageButtonScript.hsCamController.nearestPoint) {
        localFader.isActive = true;
        isRead = true;
        // The key is written only if it is missing or still 0, so the save happens once.
        if (!PlayerPrefs.HasKey (hiddenStoryWordName + "_isRead") || PlayerPrefs.GetInt (hiddenStoryWordName + "_isRead") == 0) {
          PlayerPrefs.SetInt (hiddenStoryWordName + "_isRead", 1);
          PlayerPrefs.Save ();
        }
      }
      return;
    }

    if (progressScript) {
      globalProgress = progressScript.levelProgress;
    }

    // Level mode reloads the found state every frame and accepts only the value 1.
    found = (PlayerPrefs.GetInt (hiddenStoryWordName + "FoundState") == 1) ? true : false;

    if (wordCollider) {
      wordCollider.enabled = (found) ? false : true;
    }

    if (!found) {
      if (wordCollider) {
        // For an unfound word this overrides the line above: the collider opens only on an exact
        // progress match, and with a modificator its CircularAnimation progress must also equal
        // modificatorProgress.
        wordCollider.enabled = (progressKey == globalProgress) ? true : false;
      }
      if (dLevelModificator && wordCollider) {
        wordCollider.enabled = (dLevelModificator.GetComponent<CircularAnimation> ().localLevelProgress == modificatorProgress && progressKey == globalProgress) ? true : false;
      }
      if (animator) {
        animator.SetBool ("Blink", progressKey >= globalProgress - progressKeyOutStep &&
          progressKey <= globalProgress + progressKeyOutStep);
      }

      // The custom colour uses the same window as Blink, so the rectangle changes colour exactly
      // while the word blinks.
      if (useCustomColor && progressKey >= globalProgress - progressKeyOutStep &&
        progressKey <= globalProgress + progressKeyOutStep) {
        if (overRect) {
          overRect_SR.color = customBlinkColor;
        }
      } else {
        if (overRect) {
          overRect_SR.color = originalColor;
        }
      }
    } else {
      // A found word drops any blink dimming and shows at the reference alpha times
      // localAnimAlpha.
      blinkAlphaMultiplier = 1f;

      if (animator) {
        animator.SetBool ("Found", true);
      }
      if (useCustomColor && overRect) {
        overRect_SR.color = originalColor;
      }
    }

    refColor = alphaRef_SR.color;
    refAlpha = refColor.a;
    // For example localAnimAlpha 1, reference alpha 0.5 and multiplier 1 give 0.5, written into
    // the alpha of both materials only when it changed since the last frame.
    transposedAlpha = localAnimAlpha * refAlpha * blinkAlphaMultiplier;
    if (transposedAlpha != transposedAlpha_prev) {
      if (overRect) {
        color = overRectRenderer.material.color;
        color.a = transposedAlpha;
        overRectRenderer.material.color = color;
      }
      if (overText) {
        color = overTextRenderer.material.color;
        color.a = transposedAlpha;
        overTextRenderer.material.color = color;
      }
    }
    found_prev = found;
    isRead_prev = isRead;
    transposedAlpha_prev = transposedAlpha;
  }

  void OnMouseDown () {
    // On a map an already found word ignores clicks.
    if (found && onMap) {
      return;
    }

    if (PlayerPrefs.GetInt ("SoundEnabled") == 1) {
      menuController.GetComponent<AudioSource> ().PlayOneShot (menuController.GetComponent<MenuBehaviour> ().singleButtonSound, menuController.GetComponent<MenuBehaviour> ().buttonSoundVol);
    }

    if (PlayerPrefs.GetInt ("HapticEnabled") == 1) {
      iOSHapticFeedback.Instance.Trigger (iOSHapticFeedback.iOSFeedbackType.ImpactLight);
    }

    // The hsSearchStarted key makes this analytics event fire only for the first word picked in
    // the whole game; game time is rounded to whole units.
    if (PlayerPrefs.GetInt ("hsSearchStarted") != 1) {
      string myEvent = "firstWordPicked";
      Dictionary<string, object> parameters = new Dictionary<string, object>();
      parameters.Add("wordName", hiddenStoryWordName);
      parameters.Add("levelName", SceneManager.GetActiveScene().name);
      parameters.Add("gameTime", Mathf.RoundToInt(menuController.GetComponent<MenuBehaviour>().gameTime));
      AnalyticsEvent.Custom(myEvent, parameters);
      PlayerPrefs.SetInt ("hsSearchStarted", 1);
    }
    
    found = true;
    
    pickupAnimScript.word = overRect;
    pickupAnimScript.autoColor = false;
    pickupAnimScript.changeColor (pickupAnimColor);
    pickupAnimScript.vertical = pickupVerticalAnim;
    pickupAnimScript.isPlaying = true;
    
    if (hiddenStoryWord && hiddenStoryWord.GetComponent<HiddenStoryLevelWord> ()) {
      // Also marks the scene object named hiddenStoryWordName as found, if it carries this
      // component.
      hiddenStoryWord.GetComponent<HiddenStoryLevelWord> ().found = found = true;
    }

    if (hiddenStory) {
      hiddenStory.GetComponent<HiddenStoryBehaviour> ().unreadCounter++;
      // The raised counter is saved so HiddenStoryBehaviour.Start can restore it.
      PlayerPrefs.SetInt ("unreadHSWordsCount", hiddenStory.GetComponent<HiddenStoryBehaviour> ().unreadCounter);
    }
    // Same key that Start, Update and HiddenStoryPart read for the found state.
    PlayerPrefs.SetInt (hiddenStoryWordName + "FoundState", 1);
    PlayerPrefs.Save ();
  }
  
  public void turnOffAnimator () {
    if (animator) {
      animator.enabled = false;
    }
  }

  private void SetAlpha (GameObject item, float alpha) {
    // Order of preference: AlphaControl in part or map mode, then the SpriteRenderer colour in
    // part mode, otherwise the renderer's material colour.
    if ((isHSPart || onMap) && item.GetComponent<AlphaControl> ()) {
      item.GetComponent<AlphaControl> ().relativeAlpha = alpha;
      return;
    }
    if (isHSPart && item.GetComponent<SpriteRenderer> ()) {
      color = item.GetComponent<SpriteRenderer> ().color;
      color.a = alpha;
      item.GetComponent<SpriteRenderer> ().color = color;
      return;
    }
    
    if (item.GetComponent<Renderer> ()) {
      color = item.GetComponent<Renderer> ().material.color;
      color.a = alpha;
      item.GetComponent<Renderer> ().material.color = color;
    }
  }

  public void SetLayer (GameObject item, string sortingLayer, int sortingOrder) {
    // Text meshes and other renderers are layered through their MeshRenderer, sprites through
    // their SpriteRenderer.
    if (item.GetComponent<TextMesh> ()) {
      item.GetComponent<MeshRenderer> ().sortingLayerName = sortingLayer;
      item.GetComponent<MeshRenderer> ().sortingOrder = sortingOrder;
      return;
    }
    if (item.GetComponent<SpriteRenderer> ()) {
      item.GetComponent<SpriteRenderer> ().sortingLayerName = sortingLayer;
      item.GetComponent<SpriteRenderer> ().sortingOrder = sortingOrder;
      return;
    }
    if (item.GetComponent<Renderer> ()) {
      item.GetComponent<MeshRenderer> ().sortingLayerName = sortingLayer;
      item.GetComponent<MeshRenderer> ().sortingOrder = sortingOrder;
    }
  }
}
