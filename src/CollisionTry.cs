/*
 * Holds a flag set when this trigger is entered and cleared on exit; Building reads it to block
 * placement.
 */
using UnityEngine;

public class CollisionTry : MonoBehaviour
{
	public bool Collised;


	void OnTriggerEnter ()
	{
		Collised = true;

	}

	void OnTriggerExit ()
	{
		Collised = false;
	}



}
