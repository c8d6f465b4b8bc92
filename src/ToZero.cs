/*
 * Moves this object to the world origin once at start and leaves its rotation as it is.
 */
using UnityEngine;

public class ToZero : MonoBehaviour {
	
	private Transform tr;
	private Vector3 zero = Vector3.zero;
	private Quaternion qZero = Quaternion.identity; 
	// Use this for initialization
	void Start () {
		transform.position = Vector3.zero;
	}
}
