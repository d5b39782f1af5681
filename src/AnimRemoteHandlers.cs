/*
 * Holds an inspector-filled collider array and caches the CircularAnimation component in Start.
 * Update is empty.
 */
using UnityEngine;

public class AnimRemoteHandlers : MonoBehaviour {
    public Collider2D[] colliders;

    CircularAnimation animScript;

	void Start () {
        animScript = GetComponent<CircularAnimation>();
	}
	
	void Update () {
	}
}
