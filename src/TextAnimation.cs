/*
 * Scrubs this object's Animator by level progress instead of letting it play. Start scales the
 * object by a CameraResize object's levelTextScale when one exists, and freezes the animator on
 * its first frame. Each Update takes the progress past startGlobalProgress, floored at 0, plus
 * ProgressOffset.
 */
using UnityEngine;

public class TextAnimation : MonoBehaviour {
	public float progressCounter;
	public int[] animationKeys;
	public int steps;
	public float amountOfFrames;
	[HideInInspector]
	public float animationProgress;
	public float ProgressOffset;
	public float startGlobalProgress;
	private Animator animator;
	private LevelMainProgress LevelMainProgressScript;
	private AspectRatioAndSize AspectRatioAndSizeScript;

	void Start () {
		GameObject resizer = GameObject.Find ("CameraResize");
		if (resizer) {
			float myScale = transform.localScale.x * resizer.GetComponent<AspectRatioAndSize> ().levelTextScale;
			transform.localScale = new Vector3 (myScale, myScale, myScale);
		}

		LevelMainProgressScript = Camera.main.GetComponent<LevelMainProgress>();
		animator = GetComponent<Animator>();
		if (animator) {
			animator.speed = 0f;
			animator.Play(0, 0, 0f);
		}
	}

	void Update () {
		if (!animator)
			return;
		progressCounter = LevelMainProgressScript.levelProgress - startGlobalProgress;
		if (progressCounter < 0f)
			progressCounter = 0f;
		progressCounter += ProgressOffset;
		// Progress is rounded to whole frames and then divided by the key count, or by steps when
		// there are no keys. For example, 0.26 with 20 frames and 4 keys gives 5 / 20 / 4 =
		// 0.0625.
		if (animationKeys.Length != 0)
			animationProgress = getFrame (progressCounter) / amountOfFrames / animationKeys.Length;
		else
			animationProgress = getFrame (progressCounter) / amountOfFrames / steps;
		
		animator.Play(0, 0, animationProgress);
	}

	private float getFrame(float progress) {
		return Mathf.RoundToInt (progress * amountOfFrames);
	}
}
