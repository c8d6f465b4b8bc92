/*
 * Shows the owner's name on remote players in network play and turns it toward the camera.
 * Offline, or on the local player's own object, the object is deactivated at Start.
 */
using UnityEngine;

public class NameToCam : MonoBehaviour
{
	public PhotonView View;
	private Transform tr;
	public MeshRenderer TxtMesh;
	public TextMesh Text;
	private bool enabledNaw;

	private void Start()
	{
		if ((View.isMine && Virtual.inNetwork) || !Virtual.inNetwork)
		{
			base.gameObject.SetActive(false);
			return;
		}
		tr = base.transform;
		AutoShow();
	}

	private float SqrFlatDistance(Vector3 offset)
	{
		return offset.x * offset.x + offset.z * offset.z;
	}

	private void AutoShow()
	{
		// Uses squared horizontal distance, so 60 means about 7.75 units and height is ignored;
		// the check repeats every 5 seconds.
		if (SqrFlatDistance(tr.position - Virtual.mobile.Cam.position) > 60f)
		{
			enabledNaw = false;
			TxtMesh.enabled = false;
		}
		else
		{
			enabledNaw = true;
			TxtMesh.enabled = true;
		}
		Invoke("AutoShow", 5f);
	}

	private void LateUpdate()
	{
		// The name is refreshed and turned to the camera only while it is shown.
		if (enabledNaw)
		{
			Text.text = View.owner.name;
			tr.LookAt(Virtual.mobile.Cam.position);
		}
	}
}
