using UnityEngine;

/// <summary>
/// Attach to a game object to mode the player to it.
/// </summary>
public class TPSA_PushObject : MonoBehaviour 
{
	public Transform LeftHandPosition;
	public Transform RightHandPosition;
	public Rigidbody ParentRigidbody;
	
	
	void Start () 
	{
		// Only logs; the Rigidbody is reported but not removed.
		if(this.GetComponent<Rigidbody>() != null)
		{
			Debug.LogError("You should not use rigidbody component to this object.");
		}
	}
	
	
	void OnDrawGizmosSelected () 
	{
	   	Gizmos.color = Color.cyan;
	    // Both hand transforms must be assigned, or drawing the gizmo fails.
	    Gizmos.DrawSphere (LeftHandPosition.position, 0.08f);
		Gizmos.DrawSphere (RightHandPosition.position, 0.08f);
	}
}
