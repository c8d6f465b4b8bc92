using UnityEngine;

/// <summary>
/// Turns this object to match the camera's euler angles and records its angle to the camera.
/// </summary>
public class SyncCam : MonoBehaviour {

	public Transform Cam;
	private Transform tr;
	public float angle;
	public float Two = 90;
	void Update () 
	{
		Vector3 r = transform.position-Cam.position;
		Vector3 b = transform.forward;
		// Angle between this object's forward and the direction from the camera, minus Two (90 by
		// default).
		angle = Vector3.Angle(b, r) - Two;
		Vector3 c = Cam.eulerAngles;
		if(c.y > 180)
		{
		// Any yaw over 180 becomes exactly 180.
		c.y += 180-c.y;
		}
		transform.rotation = Quaternion.Euler(c);
	}
}
