/*
 * PickupKey marks the key config with the matching KeyId as held and adds qtd; an unmatched id
 * returns a fresh TPSA_KeyConfig.
 */
using UnityEngine;

public class TPSA_PlayerKeysController : MonoBehaviour
{
	public TPSA_KeyConfig[] Keys;

	public TPSA_KeyConfig PickupKey (int qtd, int id)
	{
		TPSA_KeyConfig key = new TPSA_KeyConfig();

		foreach (TPSA_KeyConfig kc in this.Keys)
		{
			if (kc.KeyId == id)
			{
				kc.HasKey = true;
				kc.Quantity += qtd;

                key = kc;
                break;
			}
		}

		return key;
	}
}
