/*
 * Turns a mouse drag around the screen center into an accumulated angle in myValue, scaled by
 * factor and clamped to -450..4560.
 */
using UnityEngine;

public class wheelRotation : MonoBehaviour
{
    public float factor = 1.0f;
    public float myValue;

	void Update ()
    {
        var mainCenter = new Vector2 (Screen.width / 2.0f, Screen.height / 2.0f);
		if (Input.GetMouseButton(0))
		{
            Vector2 mousePos = Input.mousePosition;

            // The angle is measured clockwise from straight up, 0 to 360, mirrored on the left
            // half.
            float angle = Vector2.Angle(Vector2.up, mousePos - mainCenter);
            if (mousePos.x < mainCenter.x)
            {
                angle = 360 - angle;
            }

            // A new press restarts at 0 and sets prevAngle, so the first frame adds nothing.
            if (Input.GetMouseButtonDown(0))
            {
                myValue = 0;
                prevAngle = angle;
            }

            float delta = angle - prevAngle;
			// Wrapping stops a crossing of the top from jumping: 350 to 10 degrees counts as +20,
			// not -340.
			if( delta > 180 ) delta -= 360;
			if( delta < -180 ) delta += 360;

            myValue += delta * factor;

            prevAngle = angle;
            myValue = Mathf.Clamp (myValue, -450, 4560);
		}
    }

    float prevAngle = 0.0f;

}
