using UnityEngine;

/// <summary>
/// Dial control that adds up how far the pointer has turned around the screen centre, in degrees,
/// into myValue.
/// </summary>
public class wheelRotation : MonoBehaviour
{
    public float factor = 1.0f;
    public float myValue;

	void Update ()
    {
        var mainCenter = new Vector2 (Screen.width / 2.0f, Screen.height / 2.0f);
		if (Input.GetMouseButton(0))
		{
            Vector2 dir = Input.mousePosition;

            // Angle is measured clockwise from straight up, 0..360; the left half uses 360 minus
            // the angle.
            float angle = Vector2.Angle(Vector2.up, dir - mainCenter);
            if (dir.x < mainCenter.x)
            {
                angle = 360 - angle;
            }

            if (Input.GetMouseButtonDown(0))
            {
                myValue = 0;
                click = angle;
            }

            float val = angle - click;
			// Wrapping keeps a jump across 0/360 small. For example, going from 350 to 10 gives
			// 20, not -340.
			if( val > 180 ) val -= 360;
			if( val < -180 ) val += 360;

            myValue += val * factor;

            click = angle;
            // Clamped to the range -450..4560 degrees after scaling.
            myValue = Mathf.Clamp (myValue, -450, 4560);
		}
    }

    float click = 0.0f;

}
