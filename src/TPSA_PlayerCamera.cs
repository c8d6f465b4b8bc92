using UnityEngine;

/// <summary>
/// Third person camera. Orbits the player with the mouse while CanControll is true; the player
/// inventory blocks it while open.
/// </summary>
public class TPSA_PlayerCamera : MonoBehaviour
{
	public Transform MCamera; // The camera object moved around the player
	public Camera CameraObject; // The camera of MCamera; shots and the scope use it
	public Transform Target; // What the camera looks at (the player)
	public Vector3 TargetOffset = new Vector3(0, 1.6f, 0); // Look point above the target's feet
	public float Distance = 3f;
	public float Sensitivity = 3f;
	public float MinPitch = -40f;
	public float MaxPitch = 70f;
	public bool CanControll = true;

	float yaw;
	float pitch;

	void Start ()
	{
		if(MCamera == null)
			MCamera = transform;

		if(CameraObject == null)
			CameraObject = MCamera.GetComponent<Camera>();

		// Start from the angles the camera has in the scene
		yaw = MCamera.eulerAngles.y;
		pitch = MCamera.eulerAngles.x;

		if(pitch > 180f)
			pitch -= 360f;
	}

	void LateUpdate ()
	{
		if(Target == null)
			return;

		// Mouse turns the camera only while it can be controlled
		if(CanControll)
		{
			yaw += Input.GetAxis("Mouse X") * Sensitivity;
			pitch -= Input.GetAxis("Mouse Y") * Sensitivity;
			pitch = Mathf.Clamp(pitch, MinPitch, MaxPitch);
		}

		// Stays Distance behind the look point, facing it
		Quaternion rotation = Quaternion.Euler(pitch, yaw, 0);
		MCamera.rotation = rotation;
		MCamera.position = Target.position + TargetOffset - rotation * Vector3.forward * Distance;
	}
}
