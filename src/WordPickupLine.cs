/*
 * Draws a line sprite from a word to a target and animates a mask along an L-shaped path between
 * them. The word's position is captured once per assigned word; the target follows the icon when
 * there is one (found by iconPath if unset), else stays at aimPos. While isPlaying is false the
 * line is hidden and the mask waits at the word. Once it is set, the mask travels up then right
 * when vertical is set, or right then up otherwise, fading the line in on the first leg and out on
 * the second, and clears isPlaying at the end.
 */
using UnityEngine;

public class WordPickupLine : MonoBehaviour
{
    public GameObject word;
    public GameObject icon;
    public string iconPath;

    public GameObject line;
    public GameObject mask;

    public bool isPlaying;

    public bool vertical;

    public Color lineColor;

    Vector3 wordPos;
    bool wordPosIsSet;
    public bool autoColor = true;

    public float animationStartSpeed = 1;
    public float animationSpeed = 1;
    public Vector3 lineCenter; // PositionX = wordPosition.x + (icon.transform.position.x - word.transform.position.x) / 2, PositionY = wordPosition.y + (icon.transform.position.y - word.transform.position.y) / 2
    public Vector3 lineScale;
    public Vector3 maskPos;
    public Vector3 aimPos;
    public float animationProgress;
    public float acceleration;

    GameObject prevWord;
    // Use this for initialization
    void Start()
    {
        if (!icon) icon = GameObject.Find(iconPath);

        // With autoColor and a word sprite, the line takes the word's RGB but keeps its own alpha;
        // otherwise lineColor is used as is, alpha included.
        if (word && word.GetComponent<SpriteRenderer>() && autoColor)
            line.GetComponent<SpriteRenderer>().color = new Color(word.GetComponent<SpriteRenderer>().color.r,
                                                                word.GetComponent<SpriteRenderer>().color.g,
                                                                word.GetComponent<SpriteRenderer>().color.b, 
                                                            line.GetComponent<SpriteRenderer>().color.a);
        else line.GetComponent<SpriteRenderer>().color = lineColor;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!word) return;

        // Assigning a different word re-reads its position; later movement of the same word is
        // ignored.
        if (prevWord != word) wordPosIsSet = false;

        if (!wordPosIsSet)
        {
            wordPos = word.transform.position;
            wordPosIsSet = true;
        }

        if (icon)
            aimPos = icon.transform.position;

        // The line sits at the midpoint and is sized to the offset: word (0,0) and target (4,2)
        // give center (2,1) and size (4,2).
        lineCenter = new Vector3(wordPos.x + (aimPos.x - wordPos.x) / 2, wordPos.y + (aimPos.y - wordPos.y) / 2, 0);
        line.transform.position = lineCenter;
        lineScale = new Vector2(aimPos.x - wordPos.x, aimPos.y - wordPos.y);
        line.GetComponent<SpriteRenderer>().size = lineScale;

        // The stopped state resets the alpha, mask, progress and speed, so each play starts from
        // the word.
        if (!isPlaying)
        {
            line.GetComponent<SpriteRenderer>().color = new Color(line.GetComponent<SpriteRenderer>().color.r, line.GetComponent<SpriteRenderer>().color.g, line.GetComponent<SpriteRenderer>().color.b, 0);
            maskPos = new Vector3(wordPos.x, wordPos.y, 0);
            animationProgress = 0;
            animationSpeed = animationStartSpeed;
        }
        else
        {
            animationProgress += Time.deltaTime * animationSpeed;
			
			if(vertical)
			{
				// The mask only moves toward larger x and y, so a leg runs only when the target
				// lies above or to the right of the word.
				if (maskPos.y < aimPos.y)
				{
					maskPos = new Vector3(wordPos.x, wordPos.y + animationProgress, 0);
                    line.GetComponent<SpriteRenderer>().color = new Color(line.GetComponent<SpriteRenderer>().color.r, line.GetComponent<SpriteRenderer>().color.g, line.GetComponent<SpriteRenderer>().color.b, Mathf.InverseLerp(wordPos.y, aimPos.y, maskPos.y));;
				}
				else if (maskPos.x <= aimPos.x)
				{
					// At the corner, progress restarts for the second leg. The exact-equality
					// check is true only on that first frame, while the mask still sits at wordPos.x.
					if (maskPos.x == wordPos.x) 
                    {
                        animationProgress = Time.deltaTime * animationSpeed;
                    }

					maskPos = new Vector3(wordPos.x + animationProgress, aimPos.y, 0);
					// With the ends swapped, InverseLerp makes the alpha fall from 1 at the word's
					// x to 0 at the target's x.
					line.GetComponent<SpriteRenderer>().color = new Color(line.GetComponent<SpriteRenderer>().color.r, line.GetComponent<SpriteRenderer>().color.g, line.GetComponent<SpriteRenderer>().color.b, Mathf.InverseLerp(aimPos.x, wordPos.x, maskPos.x));;
				}
				else isPlaying = false;
			}
			else
			{
				if (maskPos.x < aimPos.x)
				{
					maskPos = new Vector3(wordPos.x + animationProgress, wordPos.y, 0);
                    line.GetComponent<SpriteRenderer>().color = new Color(line.GetComponent<SpriteRenderer>().color.r, line.GetComponent<SpriteRenderer>().color.g, line.GetComponent<SpriteRenderer>().color.b, Mathf.InverseLerp(wordPos.x, aimPos.x, maskPos.x));;
                }
                else if (maskPos.y <= aimPos.y)
				{
					// Same restart for the second leg as in the vertical branch, keyed on y.
					if (maskPos.y == wordPos.y) 
                    {
                        animationProgress = Time.deltaTime * animationSpeed;
                    }

					maskPos = new Vector3(aimPos.x, wordPos.y + animationProgress, 0);
					line.GetComponent<SpriteRenderer>().color = new Color(line.GetComponent<SpriteRenderer>().color.r, line.GetComponent<SpriteRenderer>().color.g, line.GetComponent<SpriteRenderer>().color.b, Mathf.InverseLerp(aimPos.y, wordPos.y, maskPos.y));;
				}
				else isPlaying = false;
			}

            // Acceleration is applied only while it keeps the speed above zero, so a negative
            // value slows the mask but never stops or reverses it.
            if (animationSpeed + Time.deltaTime * acceleration > 0)
                animationSpeed = animationSpeed + Time.deltaTime * acceleration;

        }

        mask.transform.position = maskPos;
        prevWord = word;
    }

    /// <summary>
    /// Changes the line's RGB while keeping its current alpha.
    /// </summary>
    public void changeColor(Color newColor)
    {
        line.GetComponent<SpriteRenderer>().color = new Color(newColor.r,newColor.g,newColor.b, line.GetComponent<SpriteRenderer>().color.a);
    }
}
