/*
 * Logs the main camera's aspect ratio and fixes its orthographic size at start.
 */
using UnityEngine;

public class TestLevel : MonoBehaviour
{
	void Start () {
		print (Camera.main.aspect);
		Camera.main.orthographicSize = 13.65f;
	}
	void Update () {
		
	}
}
