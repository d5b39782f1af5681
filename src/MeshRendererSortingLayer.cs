/*
 * Copies sortingLayer and an order onto this object's Renderer at Start, on every frame while
 * refresh is set, and on each SetLayer call. atTop picks sortingTopOrder over sortingOrder. Start
 * fetches the Renderer, so SetLayer needs Start to have run.
 */
using UnityEngine;

public class MeshRendererSortingLayer : MonoBehaviour {
	public int sortingOrder;
	public string sortingLayer = "Default";
	public int sortingTopOrder;
	public bool refresh;
	public bool atTop;
	public Renderer renderer;

	void Start () {
		renderer = GetComponent<Renderer> ();
		renderer.sortingLayerName = sortingLayer;
		renderer.sortingOrder = atTop ? sortingTopOrder : sortingOrder;
	}

	void Update () {
		if (refresh) {
			renderer.sortingLayerName = sortingLayer;
			renderer.sortingOrder = atTop ? sortingTopOrder : sortingOrder;
		}
	}
	public void SetLayer() {
		renderer.sortingLayerName = sortingLayer;
		renderer.sortingOrder = atTop ? sortingTopOrder : sortingOrder;
		print (renderer.sortingOrder);

	}
}
