/*
 * Each frame copies the screen size and this object's world position and world scale into shader
 * floats on its own material, with _WorldSpace set to 1, then logs the values read back from the
 * material.
 */
using UnityEngine;

public class BlurSyncCoordinates : MonoBehaviour {
	Material mat;

	public float screenHeight;
	public float screenWidth;
	public float panelX;
	public float panelY;
	public float panelHeight;
	public float panelWidth;

	// Use this for initialization
	void Start () {
		// Renderer.material gives this renderer its own material instance, so these floats don't
		// reach other objects sharing the material.
		mat = GetComponent<MeshRenderer> ().material;
	}
	
	// Update is called once per frame
	void Update () {
		screenHeight = Screen.height;
		screenWidth = Screen.width;

		// The world position is read as is.
		Vector3 panCoords = transform.position;

		panelX = panCoords.x;
		panelY = panCoords.y;

		// World scale, including parents' scale, serves as the panel height and width.
		panelHeight = transform.lossyScale.y;
		panelWidth = transform.lossyScale.x;

		//Shader
		mat.SetFloat("_WorldSpace", 1.0f);
		mat.SetFloat("_ScreenHeight", screenHeight);
		mat.SetFloat("_ScreenWidth", screenWidth);
		mat.SetFloat("_PanelX", panelX);
		mat.SetFloat("_PanelY", panelY);
		mat.SetFloat("_PanelHeight", panelHeight);
		mat.SetFloat("_PanelWidth", panelWidth);

		print (
			"WorldSpace: " + mat.GetFloat("_WorldSpace") + "\n" +
			"ScreenHeight: " + mat.GetFloat("_ScreenHeight") + "\n" +
			"ScreenWidth: " + mat.GetFloat("_ScreenWidth") + "\n" +
			"PanelX: " + mat.GetFloat("_PanelX") + "\n" +
			"PanelY: " + mat.GetFloat("_PanelY") + "\n" +
			"PanelHeight: " + mat.GetFloat("_PanelHeight") + "\n" +
			"PanelWidth: " + mat.GetFloat("_PanelWidth") + "\n"
		);
	}
}
