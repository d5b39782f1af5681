/*
 * Records whether a mouse press that began on this object's collider is still held, for other
 * scripts to read.
 */
using UnityEngine;

public class ParticlesWordMouseDetection : MonoBehaviour
{
    public bool mouseDown = false;
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnMouseDown()
    {
        mouseDown = true;
    }

    void OnMouseUp()
    {
        mouseDown = false;
    }
}
