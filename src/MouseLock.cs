/*
 * Rotates this transform from the Mobile input's Mouse delta in LateUpdate, always as an offset
 * from the rotation it had at Start. Rotation runs only while Mobile's current input mode equals
 * myInput. Mobile is taken from Virtual.mobile later, and no rotation happens in the frame it is
 * found. In network play, touch-driven copies that are not locally owned disable themselves.
 */
using UnityEngine;

public class MouseLock : MonoBehaviour
{
	public enum RotationAxes
	{
		MouseXAndY,
		MouseX,
		MouseY
	}

	public RotationAxes axes;
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;
	public float minimumX = -360f;
	public float maximumX = 360f;
	public float minimumY = -60f;
	public float maximumY = 60f;
	public Rigidbody rg;
	public float rotationX;
	public float rotationY;
	public Mobile mobile;
	private Quaternion originalRotation;
	public InputType myInput;
	public bool XLock;
	public InputType Input;
	private Transform tr;
	private bool isMine;
	public PhotonView View;
	private float sens;
	private Vector3 right = Vector3.right;
	private Vector3 left = Vector3.left;
	private Vector3 up = Vector3.up;

	private void LateUpdate()
	{
		if (!mobile && Virtual.mobile)
		{
			mobile = Virtual.mobile;
		}
		else if (mobile && myInput == mobile.InputNaw)
		{
			if (axes == RotationAxes.MouseXAndY)
			{
				// The delta is scaled by sensitivity, the saved factor and 2. Example: Mouse.x 0.5
				// with sensitivityX 15 and sens 1 adds 15 degrees.
				rotationX += mobile.Mouse.x * sensitivityX * sens * 2f;
				rotationY += mobile.Mouse.y * sensitivityY * sens * 2f;
				rotationX = Clamp(rotationX, minimumX, maximumX);
				rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
				Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, up);
				// AngleAxis(y, left) equals the AngleAxis(-y, right) used in MouseY mode, so both
				// modes pitch the same way.
				Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, left);
				tr.localRotation = originalRotation * xQuaternion * yQuaternion;
			}
			else if (axes == RotationAxes.MouseX)
			{
				rotationX += mobile.Mouse.x * sensitivityX * sens * 2f;
				rotationX = Clamp(rotationX, minimumX, maximumX);
				Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, up);
				tr.localRotation = originalRotation * xQuaternion;
			}
			else
			{
				rotationY += mobile.Mouse.y * sensitivityY * sens * 2f;
				rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
				Quaternion yQuaternion = Quaternion.AngleAxis(0f - rotationY, right);
				tr.localRotation = originalRotation * yQuaternion;
			}
		}
	}

	private void Start()
	{
		// GetFloat returns 0 for a key that was never saved, so input deltas scale to zero until
		// Sensitivity is stored.
		sens = PlayerPrefs.GetFloat("Sensitivity");
		tr = transform;
		// View must be assigned even offline, because isMine is read before the network check.
		isMine = View.isMine;
		if (Virtual.InNetwork() && !isMine && Input == InputType.Touch)
		{
			enabled = false;
		}
		if (rg)
		{
			// Freezing rotation keeps physics from turning the body that this script rotates.
			rg.freezeRotation = true;
		}
		originalRotation = tr.localRotation;
	}

	/// <summary>
	/// Without XLock, the angle wraps once and min and max are ignored: 370 becomes 10 and -5
	/// becomes 355. With XLock, the angle is clamped to min..max.
	/// </summary>
	private float Clamp(float rot, float min, float max)
	{
		if (!XLock)
		{
			if (rot > 360f)
			{
				rot -= 360f;
			}
			else if (rot < 0f)
			{
				rot += 360f;
			}
		}
		else if (rot > max)
		{
			rot = max;
		}
		else if (rot < min)
		{
			rot = min;
		}
		return rot;
	}
}
