/*
 * Each frame, enables maskCollider while any swipe or circular animation is playing
 * (oneFramePlayback false), and disables it once all are at rest. This happens only when
 * maskColliders is set and a collider is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableCollidersOnAnim : MonoBehaviour {

    public List<GameObject> items = new List<GameObject>();
    public bool maskColliders;
    public Collider2D maskCollider;
    public bool onPlayCount;

    public swipeObjectAnimation[] swipeItems;
    public CircularAnimation[] circularItems;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        checkAndMask();
    }

    void checkAndMask() {
        if (maskColliders && maskCollider) {
            // The flag is reset each frame, so it reflects only the current states. With both
            // arrays empty, the collider is disabled.
            onPlayCount = false;
            for (int i = 0; i < swipeItems.Length; i++) {
                if (swipeItems[i].oneFramePlayback == false) {
                    onPlayCount = true;
                    break;
                }
            }
            // This loop still runs even when a swipe item has already set the flag; it can only
            // set it to true again.
            for (int i = 0; i < circularItems.Length; i++) {
                if (circularItems[i].oneFramePlayback == false) {
                    onPlayCount = true;
                    break;
                }
            }
            maskCollider.enabled = onPlayCount;
        }
    }
}
