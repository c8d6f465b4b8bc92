/*
 * Copies SyncTo's world position onto this object every frame and leaves its rotation alone.
 */
using UnityEngine;

public class SyncHead : MonoBehaviour {

	public Transform SyncTo;
	private Transform my;
	void Start () {
		my = transform;
	}
	void Update () {
		my.position=SyncTo.position;
	}
}
