/*
 * Declares only three private fields on a Photon MonoBehaviour subclass.
 */
using UnityEngine;

public class RPCChecker : Photon.MonoBehaviour
{
	private float LastCheck;
	private PhotonView view;
	private int SendTime;
}
