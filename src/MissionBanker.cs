/*
 * Publishes its MissionBank array through Virtual.bank when the scene starts.
 */
using UnityEngine;

public class MissionBanker : MonoBehaviour
{
    public MissionBank[] Bank;
    void Start()
    {
        Virtual.bank = this;
    }
}
