/*
 * Forwards hits received by TreeHit or ApplyDamage to tree.Damage. Offline the call is made
 * directly; in a room it is sent as a buffered RPC to all, so players who join later replay the
 * hidden parts.
 */
using UnityEngine;

public class ToTree : MonoBehaviour {
    public TheTree tree;
    private PhotonView View;
    // Use this for initialization
    void Start () {
        View = tree.GetComponent<PhotonView>();
    }
    void TreeHit (Vector3 pos)
    {
        if (!Virtual.InNetwork())
        {
            tree.Damage(pos);
        }
        else
        {
            View.RPC("Damage", PhotonTargets.AllBuffered, pos);
        }
    }
    void ApplyDamage(Vector3 pos)
    {
        if (!Virtual.InNetwork())
        {
            tree.Damage(pos);
        }
        else
        {
            View.RPC("Damage", PhotonTargets.AllBuffered, pos);
        }
    }
}
