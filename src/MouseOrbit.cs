/*
 * Orbits this transform around a pivot from the Mobile input's Mouse delta, working in the
 * parent's space. Each LateUpdate builds a rotation from the accumulated yaw x and pitch y. It
 * shortens the distance when a line from the target to the wanted spot hits something, and applies
 * the pinch delta to LastDistance. It then eases the local position toward the result and looks at
 * the target. Mobile is taken from Virtual.mobile later, and remote touch-driven copies disable
 * themselves.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbit : MonoBehaviour
{
	public Transform target;

	public float distance = 5f;

	public float xSpeed = 120f;
	public float ySpeed = 120f;

	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;

	public float distanceMin = 0.5f;
	public float distanceMax = 15f;

	private Rigidbody rigidbody;
	public Mobile mobile;

	public float x;
	public float y;
	private Transform _transform;
	private Vector3 curPos;
	private Vector3 tarPos;
	private float LastDistance;
	public InputType myInput;
	private bool InNetwork;
	private PhotonView View;
	public InputType Input;

	private float sens;
	public LayerMask Layers;
	private RaycastHit hit;
	private Vector3 negDistance;
	private Vector3 position;
	private Vector3 localTarget;

	private void Start()
	{
		// The pivot is fixed here from the target's local position, while the linecast still
		// starts from the target's current world position each frame.
		localTarget = target.localPosition;
		LastDistance = distance;
		sens = PlayerPrefs.GetFloat("Sensitivity");
		InNetwork = Virtual.InNetwork();
		View = GetComponent<PhotonView>();
		// View is read only when InNetwork is true, so offline objects need no PhotonView.
		if (InNetwork && !View.isMine && Input == InputType.Touch)
		{
			enabled = false;
		}
		_transform = transform;
		Vector3 eulerAngles = transform.eulerAngles;
		x = eulerAngles.y;
		y = eulerAngles.x;
		rigidbody = GetComponent<Rigidbody>();
		if (rigidbody != null)
		{
			rigidbody.freezeRotation = true;
		}
	}

	private void LateUpdate()
	{
		if (mobile)
		{
			if (target && myInput == mobile.InputNaw)
			{
				tarPos = target.position;
				// Yaw speed grows with distance. Example: Mouse.x 1 at distance 5, with xSpeed 120
				// and sens 1, gives 5 * 120 * 0.04 = 24 degrees; pitch gets 4.8 degrees per unit
				// of Mouse.y.
				x += mobile.Mouse.x * xSpeed * distance * sens * 0.04f;
				y -= mobile.Mouse.y * ySpeed * 0.04f * sens;
				y = ClampAngle(y, yMinLimit, yMaxLimit);
				Quaternion rotation = Quaternion.Euler(y, x, 0f);
				// The obstruction test uses last frame's distance. A hit moves the camera 3 units
				// closer than the hit point, but never nearer the target than distanceMin.
				negDistance = new Vector3(0f, 0f, 0f - LastDistance);
				position = rotation * negDistance + localTarget;
				if (Physics.Linecast(tarPos, _transform.parent.TransformPoint(position), out hit))
				{
					if (hit.distance < LastDistance)
					{
						distance = Mathf.Max(hit.distance - 3f, distanceMin);
					}
					else
					{
						distance = LastDistance;
					}
				}
				else
				{
					distance = LastDistance;
				}
				// Pinch changes LastDistance after this frame's obstruction test, so it takes
				// effect next frame. Example: 5 with DeltaDistance 1 becomes 4; the value never
				// goes below distanceMin or above distanceMax.
				LastDistance = Mathf.Clamp(LastDistance - mobile.DeltaDistance, distanceMin, distanceMax);
				curPos = _transform.position;
				negDistance = new Vector3(0f, 0f, 0f - distance);
				position = rotation * negDistance + localTarget;
				_transform.rotation = rotation;
				// A t of deltaTime * 15 covers about a quarter of the remaining gap per frame at
				// 60 fps.
				_transform.localPosition = Vector3.Slerp(_transform.localPosition, position, Time.deltaTime * 15f);
				_transform.LookAt(target);
			}
		}
		else if (Virtual.mobile)
		{
			mobile = Virtual.mobile;
		}
	}

	public void OnCollisionStay(Collision col)
	{
		distance -= col.relativeVelocity.magnitude;
	}

	/// <summary>
	/// Wraps at most once before clamping: 370 becomes 10, which Mathf.Clamp then limits to
	/// min..max.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}
}
