/*
 * Shows one hidden-story fragment. It registers with its page button, loads its found state from
 * PlayerPrefs, and each frame copies visibilityReference's alpha onto its parts. With useAnimator
 * the parent animator holds its first frame until found, holds its last frame if found at start,
 * and plays once found while the story is visible. Otherwise a FadeAndColliderSwitch is turned on
 * for found fragments and off, with parts zeroed, for unfound ones. A found fragment is treated as
 * found on start once the reference is fully opaque.
 */
using UnityEngine;

public class HiddenStoryPart : MonoBehaviour {
  
  public GameObject[] hsParts;
  public bool autoName = true;
  public string hiddenStoryWordName;
  public bool isFound;
  public bool foundOnStart;
  public bool useAnimator;
  public FadeAndColliderSwitch localFader;
  public GameObject visibilityReference;
  public bool hiddenStoryIsVisible;
  public bool hiddenStoryOpen;
  private Animator animator;
  private bool fading;
  public GameObject pageButton;

  // Start is called before the first frame update
  void Start () {
    if (pageButton) {
      pageButton.GetComponent<HSPageButton> ().hiddenStoryParts.Add (this.gameObject);
    }

    localFader = GetComponent<FadeAndColliderSwitch> ();

    if (autoName) {
      hiddenStoryWordName = this.name;
    }

    animator = GetComponentInParent<Animator> ();
    if (animator) {
      animator.speed = 0f;
      // Freezes layer 0 at its start (normalized time 0) until the fragment is found.
      animator.Play (0, 0, 0f);
    }

    isFound = (PlayerPrefs.GetInt (hiddenStoryWordName + "FoundState") > 0) ? true : false;

    // Remembers whether the fragment was already found when the scene loaded, so it can be shown
    // finished instead of animated.
    foundOnStart = isFound;

    if (hsParts.Length != 0) {
      // Only TextMesh and SpriteRenderer parts are handed to the fader.
      foreach (GameObject item in hsParts) {
        if (item.GetComponent<TextMesh> ()) {
          localFader.fadeObjects.Add (item);
        } else if (item.GetComponent<SpriteRenderer> ()) {
          localFader.fadeObjects.Add (item);
        }
      }
    }
  }

  // Update is called once per frame
  void Update () {
    foreach (GameObject item in hsParts) {
      // A SpriteRenderer's colour is preferred; otherwise the material colour's alpha is used.
      if (visibilityReference.GetComponent<SpriteRenderer> ()) {
        SetAlpha (item, visibilityReference.GetComponent<SpriteRenderer> ().color.a);
      } else if (visibilityReference.GetComponent<Renderer> ()) {
        SetAlpha (item, visibilityReference.GetComponent<Renderer> ().material.color.a);
      }
    }

    if (useAnimator) {
      if (foundOnStart) {
        animator.speed = 0f;
        // Normalized time 1 holds the animation on its final frame.
        animator.Play (0, 0, 1f);
      } else if (!isFound) {
        animator.speed = 0f;
        animator.Play (0, 0, 0f);
      }

      // Only a found fragment whose story is visible lets the animator run at normal speed.
      if (isFound && hiddenStoryIsVisible) {
        animator.speed = 1f;
      }
    } else {
      if (foundOnStart && !localFader.fading) {
        isFound = foundOnStart;
        localFader.isActive = true;
      } else if (!isFound) {
        localFader.isActive = false;
        foreach (GameObject item in hsParts) {
          SetAlpha (item, 0f);
        }
      }

      // Reads the reference alpha the same way as above; once it is exactly 1 a found fragment
      // stays faded in from then on.
      if (isFound && (visibilityReference.GetComponent<SpriteRenderer> () ? visibilityReference.GetComponent<SpriteRenderer> ().color.a : visibilityReference.GetComponent<Renderer> ().material.color.a) == 1) {
        localFader.isActive = true;
        foundOnStart = true;
      }
    }
  }

  private void SetAlpha (GameObject item, float alpha) {
    // Text meshes are faded through their MeshRenderer material colour.
    if (item.GetComponent<TextMesh> ()) {
      Color color = item.GetComponent<MeshRenderer> ().material.color;
      color.a = alpha;
      item.GetComponent<MeshRenderer> ().material.color = color;
      return;
    }
    if (item.GetComponent<SpriteRenderer> ()) {
      Color color = item.GetComponent<SpriteRenderer> ().color;
      color.a = alpha;
      item.GetComponent<SpriteRenderer> ().color = color;
      return;
    }
    if (item.GetComponent<Renderer> ()) {
      Color color = item.GetComponent<Renderer> ().material.color;
      color.a = alpha;
      item.GetComponent<Renderer> ().material.color = color;
    }
  }

  private void fade (GameObject item, float alpha, float speed) {
    if (item.GetComponent<TextMesh> ()) {
      Color color = item.GetComponent<TextMesh> ().color;
      if (alpha != color.a) {
        fading = true;
        float fadingStep = Mathf.Sign (alpha - color.a);
        // Alpha moves toward the target by deltaTime / speed each call, e.g. speed 0.5 and
        // deltaTime 0.02 give steps of 0.04; from 0.98 toward 1 it reaches 1.02, is clamped to 1,
        // and the next call finds it equal and clears fading.
        color.a += fadingStep * Time.deltaTime / speed;

        color.a = Mathf.Clamp01 (color.a);
        item.GetComponent<TextMesh> ().color = color;
      } else {
        fading = false;
      }

      return;
    }

    if (item.GetComponent<SpriteRenderer> ()) {
      Color color = item.GetComponent<SpriteRenderer> ().color;
      if (alpha != color.a) {
        fading = true;
        float fadingStep = Mathf.Sign (alpha - color.a);
        color.a += fadingStep * Time.deltaTime / speed;

        color.a = Mathf.Clamp01 (color.a);
        item.GetComponent<SpriteRenderer> ().color = color;
      } else {
        fading = false;
      }
    }
  }

  public void disableAnimator () {
    GetComponent<Animator> ().enabled = false;
  }
}
