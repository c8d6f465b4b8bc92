/*
 * Copies the camera's Euler angles onto this object each frame, setting any yaw above 180 to
 * exactly 180. It also publishes angle, the angle between this object's forward and the
 * camera-to-object direction, minus Two.
 */
using UnityEngine;

public class SyncCam : MonoBehaviour {

	public Transform Cam;
	private Transform tr;
	public float angle;
	public float Two = 90;
	void Update () 
	{
		Vector3 fromCam = transform.position-Cam.position;
		Vector3 forward = transform.forward;
		angle = Vector3.Angle(forward, fromCam) - Two;
		Vector3 camAngles = Cam.eulerAngles;
		if(camAngles.y > 180)
		{
		camAngles.y += 180-camAngles.y;
		}
		transform.rotation = Quaternion.Euler(camAngles);
	}
}
