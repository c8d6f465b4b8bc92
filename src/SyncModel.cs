/*
 * In network play, the owner tells all other clients, buffered so later joiners get it too, to
 * move this model to layer 0 and then show its cloths with physics enabled. HideModel undoes
 * ShowModel.
 */
using UnityEngine;

public class SyncModel : MonoBehaviour
{
	private bool InNetwork;
	private bool Mine;
	public PhotonView View;
	public SkinnedMeshRenderer[] HereLayers;
	public GameObject Cloths;
	public Rigidbody rg;
	private void Start()
	{
		Mine = View.isMine;
		InNetwork = Virtual.InNetwork();
		if (InNetwork && Mine)
		{
			View.RPC("SetLayers", PhotonTargets.OthersBuffered);
			View.RPC("ShowModel", PhotonTargets.OthersBuffered);
		}
	}

	[PunRPC]
	public void SetLayers()
	{
		// Only the root and each listed renderer's own object change layer; their children do not.
		base.gameObject.layer = 0;
		foreach (SkinnedMeshRenderer meshRenderer in HereLayers)
		{
			meshRenderer.gameObject.layer = 0;
		}
	}

	[PunRPC]
	public void ShowModel()
	{
		Cloths.SetActive(true);
		rg.isKinematic = false;
	}

	[PunRPC]
	public void HideModel()
	{
		Cloths.SetActive(false);
		rg.isKinematic = true;
	}
}
