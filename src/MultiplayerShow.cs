/*
 * Shows Img whenever the device reports no LAN or carrier-data reachability, checked every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerShow : MonoBehaviour
{
	public Image Img;
	public bool IsInternetConnection()
	{
		// Reachability reports the kind of network available, not whether a host answers.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			return true;
		}
		return false;
	}

	private void Update()
	{
		if (IsInternetConnection())
		{
			Img.enabled = false;
		}
		else
		{
			Img.enabled = true;
		}
	}
}
