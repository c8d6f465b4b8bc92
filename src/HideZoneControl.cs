/*
 * Caches the positions of HideZone-tagged objects at Start, then picks a zone to move to based on
 * a position and an enemy position.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideZoneControl : MonoBehaviour {
	Vector3[] Zones;
	// Use this for initialization
	void Start () {
		GameObject[] gos = GameObject.FindGameObjectsWithTag("HideZone");
		List<Vector3> positions = new List<Vector3>(0);
		foreach (var t in gos) 
		{
			positions.Add(t.transform.position);
		}
		Zones = positions.ToArray();
	}

	public Vector3 GetNearZone(Vector3 iAm, Vector3 enemy, out float Distance)
	{
		Vector3 Nearest = new Vector3(0f,0f,0f);
		bool Finded = false;
		Vector3 FindedPos = new Vector3(0f, 0f, 0f);
		float minDist = Mathf.Infinity;
		float zoneDist = 0f;

		float hiddenDist = 0f;
		float nearTo = 0f;
		foreach (var t in Zones) 
		{
			zoneDist = (t - iAm).sqrMagnitude;
			if (zoneDist < minDist) 
			{
				Nearest = t;
				minDist = zoneDist;
				nearTo = zoneDist;
				// Zones are scanned in order. Only a zone that becomes the new nearest is tested
				// for a collider blocking the line to the enemy. The last zone that passes this
				// test wins; otherwise the plain nearest zone is returned. Distance is squared.
				if (Physics.Linecast(t, enemy)) 
				{
					hiddenDist = zoneDist;
					Finded = true;
					FindedPos = t;
				}
			}
		}
		Debug.Log("FInd NEAR " + Finded + " " + FindedPos);
		if (Finded) 
		{
			Distance = hiddenDist;
			return FindedPos;
		}
		else 
		{
			Distance = nearTo;
			return Nearest;
		}
	}
}
