/*
 * Sizes a word's background rectangle and lays four border strips along its edges. Nothing happens
 * until setBorder is called, since Start and Update are empty. With setRectangle the rectangle's
 * width first becomes the text width plus padding on both sides, at a fixed height of 0.75. The
 * left and right strips are then fitted between the top and bottom strips, which span the full
 * width.
 */
using UnityEngine;

public class SetWordBorder : MonoBehaviour {
  public GameObject text;
  public GameObject rectangle;
  public float strokeWeight = 0.04f;
  private float rectangleWidth;
  private float rectangleHeight;
  public float rectSidesSize = 0.2f;
  
  public GameObject topBorder;
  public GameObject bottomBorder;
  public GameObject leftBorder;
  public GameObject rightBorder;

  private float scaleDelta;
  private float textBoundsSize;
  private float textBoxSize;
  public bool setRectangle;

  // Start is called before the first frame update
  void Start () {

  }

  // Update is called once per frame
  void Update () {

  }

  public void setBorder () {
    if (setRectangle) {
      textBoundsSize = text.GetComponent<MeshRenderer> ().bounds.size.x;
      // Fraction by which the world scale falls short of the local scale, e.g. local 2 and lossy 1
      // give 0.5, so a text width of 2 becomes 3.
      scaleDelta = (rectangle.transform.localScale.x - rectangle.transform.lossyScale.x) / rectangle.transform.localScale.x;
      textBoxSize = text.GetComponent<MeshRenderer> ().bounds.size.x * (1f + scaleDelta);

      // With textBoxSize 2 and rectSidesSize 0.2 the rectangle becomes 2.4 wide.
      rectangle.transform.localScale = new Vector3 (textBoxSize + rectSidesSize * 2f, 0.75f, rectangle.transform.localScale.z);
    }

    rectangleWidth = rectangle.transform.localScale.x;
    rectangleHeight = rectangle.transform.localScale.y;

    // Height less two strokes, e.g. 0.75 - 0.08 = 0.67, so the side strips fit between the top and
    // bottom strips.
    leftBorder.transform.localScale = new Vector3 (strokeWeight, rectangleHeight - strokeWeight * 2f, leftBorder.transform.localScale.z);
    rightBorder.transform.localScale = new Vector3 (strokeWeight, rectangleHeight - strokeWeight * 2f, rightBorder.transform.localScale.z);
    // The centre sits half a stroke inside the edge, e.g. width 2.4 and stroke 0.04 give 1.18, so
    // the strip's outer side lands on 1.2.
    float xPos = rectangleWidth / 2f - strokeWeight / 2f;
    rightBorder.transform.localPosition = new Vector3 (xPos, 0f, leftBorder.transform.localPosition.z);
    leftBorder.transform.localPosition = new Vector3 (-xPos, 0f, leftBorder.transform.localPosition.z);

    topBorder.transform.localScale = new Vector3 (rectangleWidth, strokeWeight, rightBorder.transform.localScale.z);
    bottomBorder.transform.localScale = topBorder.transform.localScale;
    float yPos = rectangleHeight / 2f - strokeWeight / 2f;
    topBorder.transform.localPosition = new Vector3 (0f, yPos, leftBorder.transform.localPosition.z);
    bottomBorder.transform.localPosition = new Vector3 (0f, -yPos, leftBorder.transform.localPosition.z);
  }
}
