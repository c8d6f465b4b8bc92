/*
 * Deactivates its object at Start whenever Virtual.inNetwork equals NetworkState.
 */
using UnityEngine;

public class HideNetwork : MonoBehaviour
{
	public bool NetworkState;
	private void Start()
	{
		if (Virtual.inNetwork == NetworkState)
		{
			base.gameObject.SetActive(false);
		}
	}
}
