/*
 * Shifts the object's local position against the device's tilt from a reference orientation, using
 * gyroscope gravity when supported and the accelerometer otherwise. Start records the resting
 * position and the reference reading, and picks speed from a per-level table. Update eases toward
 * the tilted target each frame and clamps it to within MaxOffset of the resting position.
 */
using UnityEngine;

public class ParallaxController : MonoBehaviour
{
	// levels
	// level 0-0.19f = 0.1f (fridge)
	// level 0.2f-0.39f = 0.3f (lake)
	// level 0.4f-0.51f = 0.5f (lab floor)
	// level 0.52f-0.53f = 0.53f (3rd floor)
	// level 0.54f = 0.55f (subway)
	// level 0.6f-0.81f = 0.75f (basement)
	public int level = -1; // default
	float[] levelsSpeed = {0.1f, 0.3f, 0.5f, 0.53f, 0.55f, 0.75f};

	// parallax step
	private const float lerpFactor = 0.4f;

	// properties
	public float speed = 0.8f;
	public float sensitivity = 5f;
	public float speedMult = 1f;
	public Vector3 MaxOffset = new Vector3(1f, 1f, 0f);
	public float refreshTime = 1f;

	// parallax points
	private Vector3 maxPos;
	private Vector3 minPos;
	private Vector3 defaultPos;

	// acceleration
	private Vector3 defaultAcceleration;
	private Vector3 acceleration;

	// result values
	private Vector3 offset;
	private Vector3 position;
	private Vector3 lerpPosition;
	private Vector3 newPosition;

	// Restoring variables
	public bool useTimer = false;
	private float timer = 0f;
	public bool restoring;
    private bool paused = false;
    private bool forceRestoring = false;
	private float restoringTreshold = 20f;
	private float restoreSpeed = 1f;

	private static bool supported
	{
		get { return SystemInfo.supportsGyroscope; }
	}

	private static Gyroscope gyro
	{
		get { return Input.gyro; }
	}

	void Start()
	{
		print("Paralax Start");
		if (supported)
		{
			gyro.enabled = true;
		}

		defaultAcceleration = supported ? Input.gyro.gravity : Input.acceleration;

		// init posiions
		maxPos = transform.localPosition + MaxOffset;
		minPos = transform.localPosition - MaxOffset;
		defaultPos = transform.localPosition;

		if(level != -1)
		{
			// level indexes levelsSpeed directly, so only 0 to 5 are valid, while -1 keeps the
			// inspector speed.
			speed = levelsSpeed[level] * speedMult;
		}
	}

	void Update()
	{

		acceleration = supported ? Input.gyro.gravity : Input.acceleration;
		// Beyond 20 degrees from the reference, the reference drifts toward the current reading,
		// so a lasting new grip recenters the view rather than staying at the clamp.
		restoring = (Vector3.Angle(defaultAcceleration, acceleration) > restoringTreshold);
        if(restoring)
        {
            defaultAcceleration = Vector3.Lerp(defaultAcceleration, acceleration, restoreSpeed * Time.deltaTime);
        }

        
        // Vertical tilt is weighted 1.1 times horizontal; e.g. speed 0.8 and a y difference of 0.5
        // give an offset of 0.44.
        offset = new Vector3(speed * (defaultAcceleration.x - acceleration.x),1.1f * speed * (defaultAcceleration.y - acceleration.y),0f);
    
		position = defaultPos - offset; // inclined

		// lerp value
        lerpPosition = Vector3.Lerp(transform.localPosition, position, lerpFactor);

        // clamp
        newPosition = new Vector3(Mathf.Clamp(lerpPosition.x, minPos.x, maxPos.x),
                        Mathf.Clamp(lerpPosition.y, minPos.y, maxPos.y),
                        lerpPosition.z);
        
        transform.localPosition = newPosition;
	}
}
