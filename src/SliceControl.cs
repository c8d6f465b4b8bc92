/*
 * Shows this terrain slice only while the player is near it. Awake turns the parent Terrain off.
 * From Start on, NoUpdate runs again every 1 to 2 s: it first takes the player from Virtual, then
 * turns the terrain on only within MaxDistance of CenterPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class SliceControl : MonoBehaviour
{
    Transform tr;
    Transform Player;
    bool InNetwork;
    bool Server;
    float Dist;
    public float MaxDistance;
    public Transform CenterPosition;
    public Terrain myTerrain;
    public Terrain HeliTerrain;

    public Transform StoneChild;

    Mobile mobile;

    public List<GameObject> Stones = new List<GameObject>(0);

    void Awake()
    {
        myTerrain = GetComponentInParent<Terrain>();
        myTerrain.enabled = false;
    }

	void Start () 
    {
        // Detaches every child of the parent, this object included; myTerrain keeps the reference
        // found in Awake.
        transform.parent.DetachChildren();
        tr = transform;
        Server = Network.isServer;
        InNetwork = Virtual.InNetwork();
        NoUpdate();
	}

    void NoUpdate()
    {
        if (Player == null && Virtual.Player != null)
        {
			if(Virtual.Player != null)
			{
				Player = Virtual.Player.transform;
				mobile = Virtual.mobile;
			}
			else
			{
				myTerrain.enabled = false;
			}
        }
        else
		if(Player)
		{
	        Dist = Vector3.Distance(CenterPosition.position, Player.position);
	        if(Dist > MaxDistance)
	        {
	            myTerrain.enabled = false;
	        }
	        else
	        {
	            myTerrain.enabled = true;
			}
		}
        // The random delay spreads the checks of different slices over time.
        Invoke("NoUpdate", Random.Range(1f, 2f));
    }

    void OnDrawGizmos()
    {
        if (CenterPosition)
        {
            Gizmos.DrawWireSphere(CenterPosition.position, MaxDistance);
        }
    }
}
