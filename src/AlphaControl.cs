/*
 * Drives the color and opacity of a sprite, mesh, TextMesh or TextMeshPro renderer. Start caches
 * the renderer and takes its current color as the base tint. For all kinds except TextMeshPro it
 * also applies the optional sorting layer and order, then makes a first SetAlpha call. Update
 * clamps the alpha inputs and calls SetAlpha again only when one of the tracked values has
 * changed. SetAlpha can first replace the tint with a blend from a keyframe table, then writes the
 * tint with alpha taken as a product of factors. SetLayer applies sorting settings without
 * touching color.
 */
using UnityEngine;
using TMPro;

public class AlphaControl : MonoBehaviour
{
    /// <summary>
    /// For sprites and meshes the final alpha is renderAlpha * relativeAlpha * maxAlpha * (1 -
    /// dimSize). Text kinds use only the first two factors.
    /// </summary>
    public float renderAlpha = 1.0f;
    public float relativeAlpha = 1.0f;
    public float maxAlpha = 1.0f;
    /// <summary>
    /// The prev* fields record the values from the last frame, and Update compares against them to
    /// decide whether to repaint.
    /// </summary>
    float prevRenderAlpha;
    float prevRelativeAlpha;

    public enum RenderType
    {
        Sprite,
        Mesh,
        TextMesh,
        SVG,
        TextMeshPro
    }
    public RenderType renderType;

    public Color renderColor;
    /// <summary>
    /// For sprites, the captured tint is written to the material instead, and the sprite's own
    /// color is set to white.
    /// </summary>
    public bool useMaterial = false;
    Color prevRenderColor;
    /// <summary>
    /// When set, each SetAlpha call also reapplies the sorting layer and order, not just Start and
    /// SetLayer.
    /// </summary>
    public bool refreshSortingLayer = false;
    public string sortingLayer;
    public int sortingOrder = 0;

    /// <summary>
    /// The order chosen is: sortingTopOrder when atTop is set, otherwise sortingMidOrder when atMid
    /// is set, otherwise sortingOrder.
    /// </summary>
    public int sortingMidOrder = 0;
    public bool atMid = false;

    public int sortingTopOrder = 0;
    public bool atTop = false;

    SpriteRenderer this_SpriteRenderer;
    MeshRenderer this_MeshRenderer;
    TextMeshPro this_TMPro;

    /// <summary>
    /// Stops Update from clamping or repainting. A direct SetAlpha call still works.
    /// </summary>
    public bool skipUpdate = false;

    [System.NonSerialized]
    public float dimSize = 0.0f;

    public bool blending = false;
    public float blendValue = 0.0f;
    float prevBlendValue = 0.0f;
    /// <summary>
    /// Keyframes are searched in array order by animPoint. Blending needs at least two entries,
    /// because the first-key case reads the entry at index 1.
    /// </summary>
    public AlphaControlBlendColorItem[] blendColors;

    float blendValueLerp = 0.0f;

    void Start()
    {
        switch (renderType)
        {
            case RenderType.Sprite:
                this_SpriteRenderer = GetComponent<SpriteRenderer>();
                if ( useMaterial ) {
                    renderColor = this_SpriteRenderer.color;
                    this_SpriteRenderer.color = Color.white;
                }
                else {
                    renderColor = this_SpriteRenderer.color;
                }
                // An empty sortingLayer leaves the renderer's own layer and order unchanged.
                if ( sortingLayer != "" ) {
                    this_SpriteRenderer.sortingLayerName = sortingLayer;
                    if ( atTop == false ) {
                        this_SpriteRenderer.sortingOrder = (atMid) ? sortingMidOrder : sortingOrder;
                    }
                    else {
                        this_SpriteRenderer.sortingOrder = sortingTopOrder;
                    }
                }
                break;
            case RenderType.Mesh:
                this_MeshRenderer = GetComponent<MeshRenderer>();
                renderColor = this_MeshRenderer.material.color;
                if (sortingLayer != "")
                {
                    this_MeshRenderer.sortingLayerName = sortingLayer;
                    if (atTop == false)
                    {
                        this_MeshRenderer.sortingOrder = (atMid) ? sortingMidOrder : sortingOrder;
                    }
                    else
                    {
                        this_MeshRenderer.sortingOrder = sortingTopOrder;
                    }
                }
                break;
            case RenderType.TextMesh:
                this_MeshRenderer = GetComponent<MeshRenderer>();
                renderColor = GetComponent<TextMesh>().color;
                if (sortingLayer != "")
                {
                    this_MeshRenderer.sortingLayerName = sortingLayer;
                    if (atTop == false)
                    {
                        this_MeshRenderer.sortingOrder = (atMid) ? sortingMidOrder : sortingOrder;
                    }
                    else
                    {
                        this_MeshRenderer.sortingOrder = sortingTopOrder;
                    }
                }
                break;
            // TextMeshPro gets no sorting layer setup here or in SetLayer.
            case RenderType.TextMeshPro:
                this_TMPro = GetComponent<TextMeshPro>();
                renderColor = GetComponent<TextMeshPro>().color;
                break;
        }

        // Paints the starting state once so the object looks right before any change is noticed.
        SetAlpha();

        prevRenderAlpha = renderAlpha;
        prevRelativeAlpha = relativeAlpha;
        prevRenderColor = renderColor;
        prevBlendValue = blendValue;
    }

    void Update()
    {
        if (skipUpdate)
            return;

        renderAlpha = Mathf.Clamp01(renderAlpha);
        relativeAlpha = Mathf.Clamp01(relativeAlpha);
        maxAlpha = Mathf.Clamp01(maxAlpha);

        // maxAlpha, dimSize and the sorting fields are not tracked, so changing only those takes
        // effect at the next SetAlpha call triggered by another value.
        if (prevRenderAlpha != renderAlpha || prevRelativeAlpha != relativeAlpha || prevRenderColor != renderColor || prevBlendValue != blendValue)
        {
            SetAlpha();
        }

        prevRenderAlpha = renderAlpha;
        prevRelativeAlpha = relativeAlpha;
        prevRenderColor = renderColor;
        prevBlendValue = blendValue;
    }

    public void SetAlpha() 
    {
        if(blending)
        {
            // Works on a clamped copy of blendValue, so the keyframe search only ever sees values
            // from 0 to 1.
            blendValue = Mathf.Clamp01(blendValue);

            // Finds the first keyframe at or above blendValue and interpolates from the keyframe
            // before it. Example: with points 0, 0.5 and 1 and blendValue 0.75, i is 2 and the
            // factor is InverseLerp(0.5, 1, 0.75) = 0.5, so the result is halfway between the last
            // two colors. If blendValue lies above every point, the tint and dimSize are left as
            // they were.
            for(int i = 0; i < blendColors.Length; i++)
            {
                if ( blendValue <= blendColors[i].animPoint ) {
                    if ( i != 0 && blendValue <= blendColors[i].animPoint ) {
                        blendValueLerp = Mathf.InverseLerp(blendColors[i-1].animPoint, blendColors[i].animPoint, blendValue);
                        renderColor = Color.Lerp(blendColors[i-1].blendColor, blendColors[i].blendColor, blendValueLerp);
                        dimSize = Mathf.Lerp(blendColors[i-1].dimSize, blendColors[i].dimSize, blendValueLerp);
                        break;
                    }
                    // Reached when blendValue is at or below the first point. InverseLerp clamps,
                    // so the result is the first keyframe's color and dimSize.
                    if ( i == 0 ) {
                        blendValueLerp = Mathf.InverseLerp(blendColors[i].animPoint, blendColors[i+1].animPoint, blendValue);
                        renderColor = Color.Lerp(blendColors[i].blendColor, blendColors[i+1].blendColor, blendValueLerp);
                        dimSize = Mathf.Lerp(blendColors[i].dimSize, blendColors[i+1].dimSize, blendValueLerp);
                        break;
                    }
                }
            }
        }
        switch (renderType)
        {
            case RenderType.Sprite:
                // Example: renderAlpha 1, relativeAlpha 0.5, maxAlpha 1 and dimSize 0.2 give 1 *
                // 0.5 * 0.8 = 0.4.
                renderColor.a = renderAlpha * relativeAlpha * (maxAlpha * (1.0f - dimSize) );
                if ( useMaterial ) {
                    this_SpriteRenderer.material.color = renderColor;
                }
                else {
                    this_SpriteRenderer.color = renderColor;
                }
                if (sortingLayer != "" && refreshSortingLayer == true)
                {
                    this_SpriteRenderer.sortingLayerName = sortingLayer;
                    if (atTop == false)
                    {
                        this_SpriteRenderer.sortingOrder = (atMid) ? sortingMidOrder : sortingOrder;
                    }
                    else
                    {
                        this_SpriteRenderer.sortingOrder = sortingTopOrder;
                    }
                }
                break;
            case RenderType.Mesh:
                renderColor.a = renderAlpha * relativeAlpha * (maxAlpha * (1.0f - dimSize) );
                this_MeshRenderer.material.color = renderColor;
                if (sortingLayer != "" && refreshSortingLayer == true)
                {
                    this_MeshRenderer.sortingLayerName = sortingLayer;
                    if (atTop == false)
                    {
                        this_MeshRenderer.sortingOrder = (atMid) ? sortingMidOrder : sortingOrder;
                    }
                    else
                    {
                        this_MeshRenderer.sortingOrder = sortingTopOrder;
                    }
                }
                break;
            case RenderType.TextMesh:
                // Text kinds ignore maxAlpha and dimSize, and they clamp the product.
                renderColor.a = Mathf.Clamp01( renderAlpha * relativeAlpha );
                GetComponent<TextMesh>().color = renderColor;
                if (sortingLayer != "" && refreshSortingLayer == true)
                {
                    this_MeshRenderer.sortingLayerName = sortingLayer;
                    if (atTop == false)
                    {
                        this_MeshRenderer.sortingOrder = (atMid) ? sortingMidOrder : sortingOrder;
                    }
                    else
                    {
                        this_MeshRenderer.sortingOrder = sortingTopOrder;
                    }
                }
                break;
            case RenderType.TextMeshPro:
                renderColor.a = Mathf.Clamp01( renderAlpha * relativeAlpha );
                this_TMPro.color = renderColor;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Looks up the renderer each time instead of using the cached one, so it works even before
    /// Start has run.
    /// </summary>
    public void SetLayer() 
    {
        switch (renderType)
        {
            case RenderType.Sprite:
                if (sortingLayer != "")
                {
                    GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;
                    if (atTop == false)
                    {
                        GetComponent<SpriteRenderer>().sortingOrder = (atMid) ? sortingMidOrder : sortingOrder;
                    }
                    else
                    {
                        GetComponent<SpriteRenderer>().sortingOrder = sortingTopOrder;
                    }
                }
                break;
            case RenderType.Mesh:
                if (sortingLayer != "")
                {
                    GetComponent<MeshRenderer>().sortingLayerName = sortingLayer;
                    if (atTop == false)
                    {
                        GetComponent<MeshRenderer>().sortingOrder = (atMid) ? sortingMidOrder : sortingOrder;
                    }
                    else
                    {
                        GetComponent<MeshRenderer>().sortingOrder = sortingTopOrder;
                    }
                }
                break;
            case RenderType.TextMesh:
                if (sortingLayer != "")
                {
                    GetComponent<MeshRenderer>().sortingLayerName = sortingLayer;
                    if (atTop == false)
                    {
                        GetComponent<MeshRenderer>().sortingOrder = (atMid) ? sortingMidOrder : sortingOrder;
                    }
                    else
                    {
                        GetComponent<MeshRenderer>().sortingOrder = sortingTopOrder;
                    }
                }
                break;
        }
    }
}
