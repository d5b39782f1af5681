/*
 * Serializable settings for one handle that HandleColorChanging activates: the anchor progress it
 * matches, the container holding a SwipeStackNewBehaviour, the handle object, the collider to
 * enable, and whether the swipe direction is mirrored.
 */
using UnityEngine;

[System.Serializable]
public class ColorChangingItem {
    public float anchor;
    public GameObject container;
    public GameObject handle;
    public Collider2D activeCollider;
    public bool mirrorDirrection;

    public ColorChangingItem(float itemAnchor, GameObject itemContainer, GameObject itemHandle, Collider2D itemCollider, bool itemMirrorDirrection) {
        this.anchor = itemAnchor;
        this.container = itemContainer;
        this.handle = itemHandle;
        this.activeCollider = itemCollider;
        this.mirrorDirrection = itemMirrorDirrection;
    }

    public ColorChangingItem() {
    }
}
