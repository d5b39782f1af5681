using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades listed objects between minAlpha and maxAlpha and enables their colliders to match
/// isActive; the fade starts when isActive changes.
/// </summary>
public class FadeAndColliderSwitch : MonoBehaviour {
	// the enabling/disabling script of collider
	// has the same enabling/disabling fading effect script as the fadeOnOff
	// the option for fading of the elements of the children GameObject/s list
	// if the list item is array, fades all the array structure

	// the components belong to general second version
	public List<Collider2D> objectColliders = new List<Collider2D>();
	public List<GameObject> fadeObjects = new List<GameObject>();
	// type board has TextMesh font color/material color (later if we change all text to textMesh then use always textMesh + useTextFontColor bool)
	// two more ACs: "AC" comes from the title, referenced to the key, but has AlphaControlsub
	// description/title AC, referenced to the key but rendering test
	public bool acRenderAlpha = true; // used for groupAC - false = use renderAlpha (that derives from group); true = change relativeAlpha, has, also other effect, because derives from maxAlpha
	public bool useSpriteRenderer; // board has spriteRenderer with color (not material, as most others), switch has SR, AC, TM
	private string[] fadeObjectsTypes;
	private AlphaControl[] alphaControls;
	private SpriteRenderer[] spriteRenderers;
	private TextMesh[] textMeshes;
	private Renderer[] renderers;

	public bool relativeAlpha;
	private List<float> fadeObjectsMaxAlphas = new List<float>();
	private List<float> newRelativeAlpha = new List<float>();
	public bool useTextFontColor = true;
	public bool isActive = true;
	public float speed = 0.5f;
	public float minAlpha;
	public float maxAlpha = 1f;
	public bool disableOther;
	private bool isActivePrev;
	private float newAlpha;
	public bool blink;
	public bool test;

	public List<GameObject> TextFadeObjects = new List<GameObject>();
	public List<GameObject> fadeGroupObjects = new List<GameObject>();

	public bool fading;
	public float currentAlpha;
	public bool deferredStart;
	public float deferredDelay;
	private float deferredStartTimer;
	private bool deferredStartTimerOn;
	public GameObject deferredStartRef;
	public float deferredStartRefAlpha = 1f;

	private Color color;

    void Start () {
		isActivePrev = isActive;
		saveItemsScriptsLinks();

		// AC is used only for the title
		// write the AC max alphas
		if(relativeAlpha) {
			for(int i = 0; i < fadeObjects.Count; i ++) {
				if(fadeObjects[i]) {
					if(fadeObjects[i].GetComponent<AlphaControl>()) fadeObjectsMaxAlphas.Add(fadeObjects[i].GetComponent<AlphaControl>().maxAlpha);
					else if(fadeObjects[i].GetComponent<SpriteRenderer>()) fadeObjectsMaxAlphas.Add(fadeObjects[i].GetComponent<SpriteRenderer>().color.a);
					else if(fadeObjects[i].GetComponent<TextMesh>()) {
						if(useTextFontColor) fadeObjectsMaxAlphas.Add(fadeObjects[i].GetComponent<TextMesh>().color.a);
						else fadeObjectsMaxAlphas.Add(fadeObjects[i].GetComponent<MeshRenderer>().material.color.a);
					}
					else if(fadeObjects[i].GetComponent<Renderer>()) fadeObjectsMaxAlphas.Add(fadeObjects[i].GetComponent<Renderer>().material.color.a);
				}
				// Max alphas are read by the fadeObjects index, so a null entry or one with nothing
				// to fade keeps its place with 0.
				if(fadeObjectsMaxAlphas.Count == i) fadeObjectsMaxAlphas.Add(0f);
				// With relativeAlpha, each target is the object's own starting alpha scaled,
				// e.g. 0.8 × maxAlpha 0.5 = 0.4.
				newRelativeAlpha.Add(isActive ? fadeObjectsMaxAlphas[i] * maxAlpha : fadeObjectsMaxAlphas[i] * minAlpha);
			}
		}
		
		// V.2
		if(disableOther) {
			// Disables every 2D collider in the scene, including this object's; the loop below
			// then re-enables its own colliders when isActive is true.
			foreach(Collider2D otherCollider in FindObjectsOfType<Collider2D>()) {
				otherCollider.enabled = false;
			}
		}

		// disable/enable colliders
		for(int i = 0; i < objectColliders.Count; i ++) {
			if(objectColliders[i]) objectColliders[i].enabled = isActive;
		}

		// set color of the objects, considering relative
		for(int i = 0; i < fadeObjects.Count; i ++) {
			if(fadeObjects[i]) {
				// Objects with an AlphaControl start from a blank colour; only the alpha is used,
				// and it is written to renderAlpha or relativeAlpha.
				color = new Color();
				if(!fadeObjects[i].GetComponent<AlphaControl>()) {
					if(useSpriteRenderer && fadeObjects[i].GetComponent<SpriteRenderer>()) {
						color = fadeObjects[i].GetComponent<SpriteRenderer>().color;
					} else if(fadeObjects[i].GetComponent<TextMesh>()) {
						if(useTextFontColor) color = fadeObjects[i].GetComponent<TextMesh>().color;
						else color = fadeObjects[i].GetComponent<MeshRenderer>().material.color;
					} else if(fadeObjects[i].GetComponent<Renderer>()) color = fadeObjects[i].GetComponent<Renderer>().material.color;
				}
				if(relativeAlpha) {
					color.a = isActive ? fadeObjectsMaxAlphas[i] * maxAlpha : fadeObjectsMaxAlphas[i] * minAlpha;
				} else {
					color.a = isActive ? maxAlpha : minAlpha;
				}
				if(fadeObjects[i].GetComponent<AlphaControl>()) {
					if(acRenderAlpha) fadeObjects[i].GetComponent<AlphaControl>().renderAlpha = color.a;
					else fadeObjects[i].GetComponent<AlphaControl>().relativeAlpha = color.a;
				} else if(useSpriteRenderer && fadeObjects[i].GetComponent<SpriteRenderer>()) {
					// type board has SR only reference
					fadeObjects[i].GetComponent<SpriteRenderer>().color = color;
				} else if(fadeObjects[i].GetComponent<TextMesh>()) {
					if(useTextFontColor) fadeObjects[i].GetComponent<TextMesh>().color = color;
					else fadeObjects[i].GetComponent<MeshRenderer>().material.color = color;
				} else if(fadeObjects[i].GetComponent<Renderer>()) fadeObjects[i].GetComponent<Renderer>().material.color = color;
			}
		}

		// While inactive, newAlpha stays at its default of 0, not minAlpha, until isActive
		// changes.
		if(isActive) newAlpha = maxAlpha;
	}

	/// <summary>
	/// Caches one component per object, with a type tag checked in order AC, SR, TM, R, so Update
	/// avoids repeated GetComponent calls. Call it again after fadeObjects changes.
	/// </summary>
	public void saveItemsScriptsLinks() {
		fadeObjectsTypes = new string[fadeObjects.Count];
		alphaControls = new AlphaControl[fadeObjects.Count];
		spriteRenderers = new SpriteRenderer[fadeObjects.Count];
		textMeshes = new TextMesh[fadeObjects.Count];
		renderers = new Renderer[fadeObjects.Count];

		for(int i = 0; i < fadeObjects.Count; i ++) {
			if(fadeObjects[i])  {
				if (fadeObjects[i].GetComponent<AlphaControl>()) {
					fadeObjectsTypes[i] = "AC";
					alphaControls[i] = fadeObjects[i].GetComponent<AlphaControl>();
				} else if (fadeObjects[i].GetComponent<SpriteRenderer>()) {
					fadeObjectsTypes[i] = "SR";
					spriteRenderers[i] = fadeObjects[i].GetComponent<SpriteRenderer>();
				} else if (fadeObjects[i].GetComponent<TextMesh>()) {
					fadeObjectsTypes[i] = "TM";
					textMeshes[i] = fadeObjects[i].GetComponent<TextMesh>();
				} else if (fadeObjects[i].GetComponent<Renderer>()) {
					fadeObjectsTypes[i] = "R";
					renderers[i] = fadeObjects[i].GetComponent<Renderer>();
				}
			}
		}
	}
	
	void Update () {
		// to start fading on isActive state change
		if(isActive != isActivePrev) {
			fading = true;
			if(relativeAlpha) {
				for(int i = 0; i < fadeObjects.Count; i ++) {
					if(fadeObjects[i]) {
						newRelativeAlpha[i] = isActive ? fadeObjectsMaxAlphas[i] * maxAlpha : fadeObjectsMaxAlphas[i] * minAlpha;
					}
				}
			} else {
				newAlpha = isActive ? maxAlpha : minAlpha;
			}

			// disable or enable all other objects V.2
			if(disableOther) {
				foreach(Collider2D otherCollider in FindObjectsOfType<Collider2D>()) {
					otherCollider.enabled = false;
				}
			}

			// disable/enable colliders
			for(int i = 0; i < objectColliders.Count; i ++) {
				if(objectColliders[i]) objectColliders[i].enabled = isActive;
			}

			// The deferred delay restarts on each change of isActive.
			if(deferredStart) deferredStartTimerOn = true;
		}
		isActivePrev = isActive;

		// deferred start from the end of ref
		if(deferredStart) {
			// Waits until the reference reaches deferredStartRefAlpha; the reference needs both an
			// AlphaControl and a Renderer, or these lookups throw.
			if(deferredStartRef && deferredStartRef.GetComponent<AlphaControl>().renderAlpha < deferredStartRefAlpha) return;
			if(deferredStartRef && deferredStartRef.GetComponent<Renderer>().material.color.a < deferredStartRefAlpha) return;
		
			if(deferredStartTimerOn) {
				deferredStartTimer += Time.deltaTime;
				if(deferredStartTimer >= deferredDelay) {
					deferredStartTimerOn = false;
					deferredStartTimer = 0f;
				} else return;
			}
		}

		currentAlpha = color.a;

		// don't fade of not needed
		if(!fading) return;

		// INDIVIDUAL OBJECTS
		fading = blink; // without blink, fading stays on only while some object is short of its target
		for(int i = 0; i < fadeObjects.Count; i ++) {
			if(fadeObjects[i] && fadeObjectsTypes[i] != null) {
				if(fadeObjectsTypes[i] == "AC") {
					color.a = acRenderAlpha ? alphaControls[i].renderAlpha : alphaControls[i].relativeAlpha;
				} else if(fadeObjectsTypes[i] == "SR") {
					color = useSpriteRenderer ? spriteRenderers[i].color : spriteRenderers[i].material.color;
				} else if(fadeObjectsTypes[i] == "TM") {
					if(useTextFontColor) {
						color = textMeshes[i].color;
					} else {
						color = textMeshes[i].GetComponent<Renderer>().material.color;
					}
				} else if(fadeObjectsTypes[i] == "R") {
					color = renderers[i].material.color;
				}

				if(color.a != (relativeAlpha ? newRelativeAlpha[i] : newAlpha)) {
					fading = true;
					float sign = Mathf.Sign((relativeAlpha ? newRelativeAlpha[i] : newAlpha) - color.a);
					// One alpha unit takes speed seconds, e.g. speed 0.5 changes alpha by 2 per
					// second. The clamp stops it overshooting the target.
					color.a += sign * Time.deltaTime / speed;
					if(relativeAlpha) {
						color.a = Mathf.Clamp(color.a, fadeObjectsMaxAlphas[i] * minAlpha, fadeObjectsMaxAlphas[i] * maxAlpha);
					} else {
						color.a = Mathf.Clamp(color.a, minAlpha, maxAlpha);
					}
					if(fadeObjectsTypes[i] == "AC") {
						if(acRenderAlpha) alphaControls[i].renderAlpha = color.a;
						else alphaControls[i].relativeAlpha = color.a;
					} else if(fadeObjectsTypes[i] == "SR") {
						if(useSpriteRenderer) spriteRenderers[i].color = color;
						else spriteRenderers[i].material.color = color;
					} else if(fadeObjectsTypes[i] == "TM") {
						if(useTextFontColor) {
							textMeshes[i].color = color;
						} else {
							textMeshes[i].GetComponent<Renderer>().material.color = color;
						}
					} else if(fadeObjectsTypes[i] == "R") {
						renderers[i].material.color = color;
					}
				} else if(blink) {
					if(relativeAlpha) {
						newRelativeAlpha[i] = newRelativeAlpha[i] == (fadeObjectsMaxAlphas[i] * minAlpha) ? fadeObjectsMaxAlphas[i] * maxAlpha : fadeObjectsMaxAlphas[i] * minAlpha;
					} else {
						newAlpha = newAlpha == minAlpha ? maxAlpha : minAlpha;
					}
				}
			}
		}

		// GROUP OBJECTS
		foreach(GameObject fadeObject in fadeGroupObjects) {
			if(fadeObject) {
				// Only the group object and its direct children fade; deeper descendants are not
				// visited.
				fade (fadeObject.transform); // it means that the structure should be 1st level = groupObject, 2nd+ any sprite/mesh/test art
				foreach(Transform child in fadeObject.transform) {
					if(child)	fade (child);
				}
			}
		}

		// fading texts
		foreach(GameObject item in TextFadeObjects) {
			if(item) fadeText(item);
		}

		currentAlpha = color.a;
	}

	private void fade (Transform item) {
		if(item.GetComponent<TextMesh>()) {
			color = item.GetComponent<TextMesh>().color;
			if(newAlpha != color.a) {
				fading = true;
				float sign = Mathf.Sign(newAlpha - color.a);
				color.a += sign * Time.deltaTime / speed;
				color.a = Mathf.Clamp(color.a, minAlpha, maxAlpha);
				item.GetComponent<TextMesh>().color = color;
			} else {
				fading = false;
				if(blink) newAlpha = newAlpha == minAlpha ? maxAlpha : minAlpha;
			}
		} else if(item.GetComponent<Renderer>()) {
			color = item.GetComponent<Renderer>().material.color;
			if(newAlpha != color.a) {
				fading = true;
				float sign = Mathf.Sign(newAlpha - color.a);
				color.a += sign * Time.deltaTime / speed;
				color.a = Mathf.Clamp(color.a, minAlpha, maxAlpha);
				item.GetComponent<Renderer>().material.color = color;
			} else {
				fading = false;
				if(blink) newAlpha = newAlpha == minAlpha ? maxAlpha : minAlpha;
			}
		}
	}

	private void fadeText (GameObject item) {
		color = item.GetComponent<TextMesh>().color;
		if(newAlpha != color.a) {
			fading = true;
			float sign = Mathf.Sign(newAlpha - color.a);
			color.a += sign * Time.deltaTime / speed;
			color.a = Mathf.Clamp(color.a, minAlpha, maxAlpha);
			item.GetComponent<TextMesh>().color = color;
		} else {
			fading = false;
			if(blink) newAlpha = newAlpha == minAlpha ? maxAlpha : minAlpha;
		}
	}

	/// <summary>
	/// Maps 0 to inactive and any other value to active.
	/// </summary>
	private void setActive (int state) { // state for unity event
		isActive = state == 0 ? false : true;
	}
}
