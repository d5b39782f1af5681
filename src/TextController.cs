/*
 * Shows and hides a row of UI text parts one at a time as a slider moves, keeping the visible
 * parts centred on x. Update turns each whole step of slider change into one changeText call,
 * which picks a part by reveal order, sets its alpha, and shifts the visible parts' world x to
 * rebalance the row. Alpha above zero is the only record of which parts are visible, and
 * allTextWidth carries the row width between calls. addText and removeText only move the slider,
 * so they take effect on the next Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextController : MonoBehaviour
{
    public Slider slider;
    public Canvas canvas;
    public Text[] textParts;
    /// <summary>
    /// Maps each array index to its reveal position: the part at index i appears when currOrder
    /// reaches textPartsOrder[i]. It must contain every value from 0 to textParts.Length - 1,
    /// because a missing value makes indexByOrder return -1 and indexing textParts with it throws.
    /// </summary>
    public int[] textPartsOrder;
    public float textGap;
    
    public int progressCounter;
    private int prevProgressCounter ;
    
    private Text currentText;
    
    /// <summary>
    /// Reveal position of the latest shown part, from -1 (none) up to textParts.Length - 1.
    /// </summary>
    private int currOrder;
    private int textPartsIndex;
    private int prevTextPartsIndex;

    private float allTextWidth;

    private float canvasScale;

    private int visibleCount;
    
    /// <summary>
    /// All parts start hidden at x = 0, and currOrder -1 means none is shown. prevProgressCounter
    /// starts at 0, so a starting progressCounter above 0 reveals that many parts on the first Update.
    /// </summary>
    void Start () {
        currOrder = -1;
        slider.value = progressCounter;
        // World units per canvas pixel. For example, orthographicSize 5 on a 1000-pixel-tall
        // canvas gives 0.01, so a part 200 wide counts as 2 units.
        canvasScale = Camera.main.orthographicSize * 2f / canvas.pixelRect.height;

        for (var i = 0; i < textParts.Length; i++)
        {
            setOpacity(textParts[i], 0f);
            resetTextXPosition(textParts[i]);
        }
    }

    void Update () {
        progressCounter = (int)slider.value;
        
        // One part is added or removed for each whole step the slider moved.
        for (var step = progressCounter - prevProgressCounter; step > 0; step--)
        {
            changeText(true);
        }
        
        for (var step = progressCounter - prevProgressCounter; step < 0; step++)
        {
            changeText(false);
        }

        // Recorded even when changeText ignored steps past either end, so those steps are not
        // replayed later.
        prevProgressCounter = progressCounter;
    }
    
    void OnMouseDown()
    {
    }
    
    public void addText()
    {
        slider.value += 1f;
    }
    
    public void removeText()
    {
        slider.value -= 1f;
    }

    /// <summary>
    /// True when no visible part has a higher index, so the part goes at the right end of the row;
    /// the part at index itself is not checked.
    /// </summary>
    bool LastInVisibleRow(int index)
    {
        for (var i = 0; i < textParts.Length; i++)
        {
            if (textParts[i].color.a > 0f && i > index)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the first index whose entry equals order, or -1 if none matches.
    /// </summary>
    int indexByOrder(int order)
    {
        var index = -1;

        for (var i = 0; i < textPartsOrder.Length; i++)
        {
            if (textPartsOrder[i] == order)
            {
                index = i;
                break;
            }
        }

        return index;
    }

    private void changeText(bool action)
    {
        float itemWidth;
        var lastItem = true;

        if (action && currOrder < textParts.Length - 1)
        {
            currOrder++;
            prevTextPartsIndex = textPartsIndex;
            textPartsIndex = indexByOrder(currOrder);

            lastItem = LastInVisibleRow(textPartsIndex);

            if (lastItem)
            {
                print("add >=");
                
                setOpacity(textParts[textPartsIndex], 1f);

                visibleCount++;
                
                // After its reset the part sits at x 0, so this puts it just past the old right
                // edge; then every visible part moves left by half its width. Example: old width
                // 4, new width 2: the new part goes to 2 then 1, older parts move left by 1, and
                // allTextWidth becomes 6.
                moveTextBy(textParts[textPartsIndex], allTextWidth / 2f);

                itemWidth = textParts[textPartsIndex].rectTransform.sizeDelta.x * canvasScale;
                for (var i = 0; i < textParts.Length; i++)
                {
                    if (textParts[i].color.a > 0f)
                    {
                        moveTextBy(textParts[i], -itemWidth / 2f);
                    }
                }
                allTextWidth += itemWidth;
            }
            else if (!lastItem)
            {
                print("add <");
                itemWidth = textParts[textPartsIndex].rectTransform.sizeDelta.x * canvasScale;
                
                setOpacity(textParts[textPartsIndex], 1f);
                visibleCount++;
                for (var i = 0; i < textParts.Length; i++)
                {
                    // Takes the x of the nearest visible part to its right, filling that slot
                    // before the parts from there on shift right by its width.
                    if (textParts[i].color.a > 0f && i > textPartsIndex)
                    {
                        moveTextTo(textParts[textPartsIndex], textParts[i].transform.position.x);
                        break;
                    }
                }

                for (var i = 0; i < textParts.Length; i++)
                {
                    if (textParts[i].color.a > 0f && i > textPartsIndex)
                    {
                        moveTextBy(textParts[i], itemWidth);
                    }
                }

                for (var i = 0; i < textParts.Length; i++)
                {
                    if (textParts[i].color.a > 0f)
                    { 
                        moveTextBy(textParts[i], -itemWidth / 2f);
                    }
                }
                allTextWidth += itemWidth;
            }
        }
        else if (!action && currOrder >= 0)
        {
            textPartsIndex = indexByOrder(currOrder);
            
            lastItem = LastInVisibleRow(textPartsIndex);
            
            if (lastItem)
            {
                print("remove >=");
                visibleCount--;

                setOpacity(textParts[textPartsIndex], 0f);
                resetTextXPosition(textParts[textPartsIndex]);
                
                itemWidth = textParts[textPartsIndex].rectTransform.sizeDelta.x * canvasScale;
                allTextWidth -= itemWidth;

                for (var i = 0; i < textParts.Length; i++)
                {
                    if (textParts[i].color.a > 0f)
                    {
                        moveTextBy(textParts[i], itemWidth / 2f);
                    }
                }
            }
            else if (!lastItem)
            {
                print("remove <");
                itemWidth = textParts[textPartsIndex].rectTransform.sizeDelta.x * canvasScale;
                
                setOpacity(textParts[textPartsIndex], 0f);
                visibleCount--;
                
                // Parts to the right close the gap, then every visible part moves right by half
                // the removed width to recentre.
                for (var i = 0; i < textParts.Length; i++)
                {
                    if (textParts[i].color.a > 0f && i > textPartsIndex)
                    {
                        moveTextBy(textParts[i], -itemWidth);
                    }
                }
                
                resetTextXPosition(textParts[textPartsIndex]);

                for (var i = 0; i < textParts.Length; i++)
                {
                    if (textParts[i].color.a > 0f)
                    {
                        moveTextBy(textParts[i], itemWidth / 2f);
                    }
                }
                allTextWidth -= itemWidth;
            }
            
            // Steps back in reveal order and restores the previous index pair, using order 0 once
            // currOrder drops to 0 or below.
            currOrder--;
            textPartsIndex = prevTextPartsIndex;
            prevTextPartsIndex = currOrder > 0 ? indexByOrder(currOrder - 1) : indexByOrder(0);
        }
        
        print("c: " + textPartsIndex + "  p: " + prevTextPartsIndex + "  o:" + currOrder);
    }

    void setOpacity(Text text, float opacity = 1f)
    {
        var color = text.color;
        color.a = opacity;
        text.color = color;
    }
    
    void moveTextBy(Text text, float X)
    {
        var position = text.transform.position;
        position.x += X;
        text.transform.position = position;
    }

    void moveTextTo(Text text, float X)
    {
        var position = text.transform.position;
        position.x = X;
        text.transform.position = position;
    }

    void resetTextXPosition(Text text)
    {
        text.transform.position = new Vector3(0f, text.transform.position.y, text.transform.position.z);
    }
}
