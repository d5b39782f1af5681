/*
 * Applies the chosen sorting layer and order to this object's Renderer once at Start.
 */
using UnityEngine;

public class textSortingLayer : MonoBehaviour
{
    public string sortingLayer = "Default";
    public int sortingOrder;
    void Start()
    {
        GetComponent<Renderer>().sortingLayerName = sortingLayer;
        GetComponent<Renderer>().sortingOrder = sortingOrder;
    }

    void Update()
    {
        
    }
}
