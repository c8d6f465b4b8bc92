using System.Collections.Generic;
using UnityEngine;

public class HideZoneControl : MonoBehaviour {
	Vector3[] Zones;
	// Use this for initialization
	void Start () {
		GameObject[] gos = GameObject.FindGameObjectsWithTag("HideZone");
		List<Vector3> vz = new List<Vector3>(0);
		foreach (var t in gos) 
		{
			vz.Add(t.transform.position);
		}
		Zones = vz.ToArray();
	}

	/// <summary>
	/// Picks the zone nearest to iAm, preferring a zone whose line to the enemy is blocked;
	/// Distance is squared.
	/// </summary>
	public Vector3 GetNearZone(Vector3 iAm, Vector3 enemy, out float Distance)
	{
		Vector3 Zone = new Vector3(0f,0f,0f);
		bool Finded = false;
		Vector3 FindedPos = new Vector3(0f, 0f, 0f);
		float dist = Mathf.Infinity;
		float dist2 = 0f;

		float dists = 0f;
		float nearTo = 0f;
		foreach (var t in Zones) 
		{
			dist2 = (t - iAm).sqrMagnitude;
			// Only zones closer than every earlier one are tested, so a blocked zone is found only
			// if it is a new nearest at the moment it is checked.
			if (dist2 < dist) 
			{
				Zone = t;
				dist = dist2;
				nearTo = dist2;
				if (Physics.Linecast(t, enemy)) 
				{
					dists = dist2;
					Finded = true;
					FindedPos = t;
				}
			}
		}
		Debug.Log("FInd NEAR " + Finded + " " + FindedPos);
		// With no zones at all this returns the origin and a distance of zero.
		if (Finded) 
		{
			Distance = dists;
			return FindedPos;
		}
		else 
		{
			Distance = nearTo;
			return Zone;
		}
	}
}
