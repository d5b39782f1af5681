/*
 * Holds an inspector-filled array of handle objects. Start and Update are empty.
 */
using UnityEngine;

public class AllHandlesList : MonoBehaviour {
	public GameObject[] handles;

	void Start () {
		
	}
	
	void Update () {
		
	}
}
