/*
 * Measures a TextMesh's string width in world units once at Start, and on each click moves the
 * object right by that width.
 */
using UnityEngine;

public class TextMeshBehaviour : MonoBehaviour
{
    private float tWidth;
    
    void Start ()
    {
        tWidth = GetWidth(GetComponent<TextMesh>());
    }
    
    void Update()
    {
    }
    
    void OnMouseDown()
    {
        transform.position = new Vector3(transform.position.x + tWidth, transform.position.y, transform.position.z);
    }

    void OnMouseDrag()
    {
        
    }

    public void SetText(string text)
    {
        
    }

    public float GetWidth(TextMesh mesh)
    {
        float width = 0;
        foreach (char symbol in mesh.text)
        {
            CharacterInfo info;
            if (mesh.font.GetCharacterInfo(symbol, out info, mesh.fontSize, mesh.fontStyle))
            {
                width += info.advance;
            }
        }
        // Sums glyph advances, skipping characters without font info, then scales. For example,
        // advances 10 and 12 with characterSize 1 and x scale 1 give 2.2.
        return width * mesh.characterSize * 0.1f * mesh.transform.lossyScale.x;
    }
}
