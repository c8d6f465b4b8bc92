/*
 * Syncs position and rotation over Photon. A Sync RPC stores the latest values, and Update applies
 * them to copies that do not control the object. In Single mode, the owner sends every 0.1 seconds
 * and the other copies apply rotation, position or both. In any other mode, the local player
 * driving, or the master client when nobody is inside, sends every frame and runs physics, while
 * the other copies go kinematic and lerp. Offline, the component removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class SyncPos : MonoBehaviour
{
	public SyncType Type;
	public SyncRange Range;
	public SyncWorkType Work;
	public VInfo VInfo;
	private PhotonView View;
	private Quaternion rot;
	private Vector3 pos;
	private Transform tr;
	private bool isMine;
	public Rigidbody rg;
	private bool InNetwork;
	public WheelCollider[] Wheels;

	private void Start()
	{
		if (!tr)
		{
			tr = base.transform;
		}
		// Seeded from the current pose, so copies that do not control the object stay in place
		// until the first Sync arrives.
		pos = tr.position;
		rot = tr.rotation;
		InNetwork = Virtual.InNetwork();
		if (InNetwork)
		{
			View = GetComponent<PhotonView>();
			isMine = View.isMine;
			if (isMine && Work == SyncWorkType.Single)
			{
				UpdatePosition();
			}
		}
		else
		{
			Object.Destroy(this);
		}
	}

	private void UpdatePosition()
	{
		// Rotation is sent first to match the Sync parameter order; the method then schedules
		// itself again, and Start begins it only for the owner.
		View.RPC("Sync", PhotonTargets.Others, tr.rotation, tr.position);
		Invoke("UpdatePosition", 0.1f);
	}

	private void Update()
	{
		if (InNetwork)
		{
			if (!tr)
			{
				tr = base.transform;
			}
			if (Work == SyncWorkType.Single)
			{
				if (rg)
				{
					rg.isKinematic = true;
					rg.useGravity = false;
				}
				if (!isMine)
				{
					// Type Position skips rotation, Type Rotation skips position, and any other
					// value applies both.
					if (Type != SyncType.Position)
					{
						tr.rotation = rot;
					}
					if (Type != SyncType.Rotation)
					{
						// Slerp and Lerp both use t = deltaTime * 15, about 0.25 at 60 fps; any
						// other Range snaps straight to pos.
						if (Range == SyncRange.Slerp)
						{
							tr.position = Vector3.Slerp(tr.position, pos, Time.deltaTime * 15f);
						}
						else if (Range == SyncRange.Legacy)
						{
							tr.position = Vector3.Lerp(tr.position, pos, Time.deltaTime * 15f);
						}
						else
						{
							tr.position = pos;
						}
					}
				}
			}
			else if ((!VInfo.MinePlayer || !VInfo.PlayerIn) && (VInfo.PlayerIn || !PhotonNetwork.isMasterClient))
			{
				if (rg)
				{
					rg.isKinematic = true;
					rg.useGravity = false;
					if (Wheels.Length > 0)
					{
						foreach (WheelCollider wheel in Wheels)
						{
							wheel.enabled = false;
						}
					}
				}
				tr.rotation = rot;
				tr.position = Vector3.Lerp(tr.position, pos, Time.deltaTime * 15f);
			}
			else
			{
				// Example: on the master client with PlayerIn false, the follower test fails, so
				// this client drives. Sending to All also updates this client's own stored values.
				View.RPC("Sync", PhotonTargets.All, tr.rotation, tr.position);
				if (rg)
				{
					rg.isKinematic = false;
					rg.useGravity = true;
					if (Wheels.Length > 0)
					{
						foreach (WheelCollider wheel in Wheels)
						{
							wheel.enabled = true;
						}
					}
				}
			}
		}
		else
		{
			Object.Destroy(this);
		}
	}

	[PunRPC]
	private void Sync(Quaternion rot, Vector3 pos)
	{
		this.rot = rot;
		this.pos = pos;
	}
}
