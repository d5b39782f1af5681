/*
 * Moves the item by how far the device's gyroscope attitude has turned away from a reference
 * attitude. Holding Fire1 resets that reference to the current attitude.
 */
using UnityEngine;

public class AccelerometrParallaxController : MonoBehaviour{
	public float speed = 10.0F;
	public float maxDist = 1f;
	public float inputMult = 1f;
	public float gMagnitude = 1f;

    public Vector3 dir;
    public Vector3 startDir;
    
	public GameObject item;
    Vector3 startPos;
    Vector3 prevPos;

    public Vector3 gyroAngles;
    public Vector3 startGyroAngles;
    public Vector3 gyroDelta;
    Gyroscope mGyro;

	void Start ()  
	{
        prevPos = startPos = item.transform.localPosition;
        startDir = Vector3.zero;
        startDir.x = Input.acceleration.x * inputMult;
        startDir.y = Input.acceleration.y * inputMult;

        mGyro = Input.gyro;
        mGyro.enabled = true;
        startGyroAngles = mGyro.attitude.eulerAngles;
	}
	
	void Update () 
	{
        if ( Input.GetButton("Fire1") ) {
            startGyroAngles = mGyro.attitude.eulerAngles;
        }

        gyroDelta = Vector3.zero;

        gyroAngles = mGyro.attitude.eulerAngles;

        gyroDelta.x = startGyroAngles.x - gyroAngles.x;
        gyroDelta.y = startGyroAngles.y - gyroAngles.y;

        // Keeps each delta in -180..180 so that crossing the 0/360 seam does not cause a jump.
        // Example: a start of 350 and a current of 10 give 340, which becomes -20.
        if ( gyroDelta.x > 180 ) {
            gyroDelta.x -= 360;
        }
        if ( gyroDelta.x < -180 ) {
            gyroDelta.x += 360;
        }
        
        if ( gyroDelta.y > 180 ) {
            gyroDelta.y -= 360;
        }
        if ( gyroDelta.y < -180 ) {
            gyroDelta.y += 360;
        }

        // Turning around y moves the item sideways, and turning around x moves it vertically with
        // the sign flipped. The position is set outright, so the item's starting localPosition is
        // not added in.
        item.transform.localPosition = new Vector3(gyroDelta.y, -gyroDelta.x, 0) * gMagnitude;
	}

	float roundFloat( float data, int digits = 0)
	{
        // Rounds to the given number of decimals. Example: 3.14159 with 2 digits gives 314.159,
        // which rounds to 314 and divides back to 3.14.
        return Mathf.Round(data * Mathf.Pow(10, digits)) / Mathf.Pow(10, digits);
	}
}
