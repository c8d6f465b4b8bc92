using UnityEngine;

/// <summary>
/// Damage information sent with the "ReceiveDamage" message by shots, melee hits, fired objects
/// and zombie attacks.
/// </summary>
[System.Serializable]
public class TPSA_Damage
{
	public RaycastHit hit; // Where the shot hit; empty for fired objects and zombie attacks
	public Collider collider; // The collider hit, null while a fired object is still flying
	public Ray ray; // The shot ray; its direction tells the receiver where the hit came from
	public float Damage; // Health taken from the receiver
	public float Power; // Force of the hit
}
