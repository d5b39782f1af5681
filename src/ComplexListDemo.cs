/*
 * At start, prints every Track in the public list as "id, name, style", one line per track.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComplexListDemo : MonoBehaviour {
	public List<Track> trackList = new List<Track>();

	void Start () {

		for (int i = 0; i < trackList.Count; i++) {
			print (trackList [i].id + ", " + trackList [i].name + ", " + trackList [i].style);
		}
	}
	void Update () {
		
	}
}
