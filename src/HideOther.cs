/*
 * In network play, deactivates its object when the PhotonView is not locally owned, then removes
 * this component.
 */
using UnityEngine;

public class HideOther : MonoBehaviour
{
	public PhotonView View;
	private void Start()
	{
		if (Virtual.InNetwork() && !View.isMine)
		{
			base.gameObject.SetActive(false);
		}
		Object.Destroy(this);
	}
}
