/*
 * Turns an outfit into visible objects in one of two ways: by switching whole cloth objects on and
 * off, or by baking the worn cloths into one combined skinned mesh through the mesh baker. Every
 * entry point stores the ids in LastCloth. All entry points except setClothMenu also apply the
 * same visibility rule to customs. The two baking paths share OldObjects between calls, so each
 * bake removes the previous outfit from the combined mesh before adding the new one. After baking,
 * they reparent the result and move the renderer's parent under AllCloths.
 */
using System.Collections.Generic;
using DigitalOpus.MB.Core;
using UnityEngine;

/// <summary>
/// Shows a player's outfit. ids are indices into ClothBase, and customs are names matched
/// against PlayerCustom.Name.
/// </summary>
public class ClothSync : MonoBehaviour
{
	public Inventory inv;
	public int[] LastCloth;
	public ClothBase[] ClothBase;
	public MB3_MeshBaker Baker;
	public GameObject[] goes;
	/// <summary>
	/// Objects from the previous bake. They are passed to the baker for deletion on the next bake
	/// and then replaced by newObjects; the field is null until the first bake.
	/// </summary>
	private GameObject[] OldObjects;
	private GameObject[] newObjects;
	/// <summary>
	/// Cached values used to reset the baked result's local pose after reparenting.
	/// </summary>
	private Vector3 zero = Vector3.zero;
	private Quaternion identity = Quaternion.identity;
	public Transform Parrent;
	public Switcher switcher;
	private Transform bakeParent;
	public PlayerCustom[] PlayerCustoms;
	public Transform AllCloths;
	private Vector3 one = Vector3.one;
	/// <summary>
	/// Bakes the worn cloths and parents the result under Parrent. Unlike SetLastClothAndBake, it
	/// ignores the view mode, and on a non-master client in a room it moves the combined renderer
	/// to layer 0.
	/// </summary>
	[PunRPC]
	private void SyncCloth(int[] ids, string[] customs)
	{
		LastCloth = ids;
		List<GameObject> toBake = new List<GameObject>(0);
		// A cloth index counts as worn if it appears anywhere in ids. Out-of-range ids never
		// match. A duplicated id still adds its cloth only once, because the scan stops at the
		// first hit. Example: for ids {2, 2, 9} with four cloths, only index 2 is baked and has
		// its renderer enabled.
		for (int i = 0; i < ClothBase.Length; i++)
		{
			bool worn = false;
			foreach (int id in ids)
			{
				if (id == i)
				{
					worn = true;
					toBake.Add(ClothBase[id].AllObject);
					break;
				}
			}
			ClothBase[i].Renderer.enabled = worn;
		}
		// A custom is shown only if its Name appears in customs. A HairOnly custom is also hidden
		// when any worn, in-range cloth has CantHair set. Example: customs {"X"} with ids {1},
		// where ClothBase[1].CantHair is set, hides a HairOnly custom named X.
		foreach (PlayerCustom playerCustom in PlayerCustoms)
		{
			bool shown = false;
			foreach (string custom in customs)
			{
				if (custom == playerCustom.Name)
				{
					bool hairAllowed = true;
					if (playerCustom.Custom == CustomType.HairOnly)
					{
						foreach (int id in ids)
						{
							if (id >= 0 && id < ClothBase.Length && ClothBase[id].CantHair)
							{
								hairAllowed = false;
								break;
							}
						}
					}
					if (hairAllowed)
					{
						shown = true;
					}
					break;
				}
			}
			playerCustom.Object.SetActive(shown);
		}
		newObjects = toBake.ToArray();
		// OldObjects is passed as the set to delete, so the previous outfit leaves the combined
		// mesh before this one is applied.
		Baker.AddDeleteGameObjects(newObjects, OldObjects, true);
		Baker.Apply();
		Transform result = Baker.meshCombiner.resultSceneObject.transform;
		// If Parrent is missing, this transform takes its place and stays assigned for later
		// calls.
		if (!Parrent)
		{
			Parrent = base.transform;
		}
		result.SetParent(Parrent);
		result.localPosition = zero;
		result.localRotation = identity;
		SkinnedMeshRenderer skinned = Baker.meshCombiner.targetRenderer.GetComponent<SkinnedMeshRenderer>();
		skinned.updateWhenOffscreen = true;
		// Moves the renderer's parent under AllCloths, apart from where the result object was
		// placed above.
		skinned.transform.parent.parent = AllCloths;
		if (PhotonNetwork.isNonMasterClientInRoom)
		{
			skinned.gameObject.layer = 0;
		}
		// Set only after Apply, so the next bake deletes exactly what this one added.
		OldObjects = newObjects;
	}

	private PlayerCustom FindCustom(string Custom)
	{
		foreach (PlayerCustom playerCustom in PlayerCustoms)
		{
			if (playerCustom.Name == Custom)
			{
				return playerCustom;
			}
		}
		return null;
	}

	/// <summary>
	/// Activates whole cloth objects instead of baking. It gives the same result as setCloth; the
	/// differences are that it is an RPC and that it handles customs before cloths.
	/// </summary>
	[PunRPC]
	public void SetCloth(int[] ids, string[] customs)
	{
		LastCloth = ids;
		foreach (PlayerCustom playerCustom in PlayerCustoms)
		{
			bool shown = false;
			foreach (string custom in customs)
			{
				if (custom == playerCustom.Name)
				{
					bool hairAllowed = true;
					if (playerCustom.Custom == CustomType.HairOnly)
					{
						foreach (int id in ids)
						{
							if (id >= 0 && id < ClothBase.Length && ClothBase[id].CantHair)
							{
								hairAllowed = false;
								break;
							}
						}
					}
					if (hairAllowed)
					{
						shown = true;
					}
					break;
				}
			}
			playerCustom.Object.SetActive(shown);
		}
		for (int j = 0; j < ClothBase.Length; j++)
		{
			bool active = false;
			foreach (int id in ids)
			{
				if (id == j)
				{
					active = true;
					break;
				}
			}
			ClothBase[j].AllObject.SetActive(active);
		}
	}

	public void setCloth(int[] ids, string[] customs)
	{
		LastCloth = ids;
		for (int i = 0; i < ClothBase.Length; i++)
		{
			bool active = false;
			foreach (int id in ids)
			{
				if (id == i)
				{
					active = true;
					break;
				}
			}
			ClothBase[i].AllObject.SetActive(active);
		}
		foreach (PlayerCustom playerCustom in PlayerCustoms)
		{
			bool shown = false;
			foreach (string custom in customs)
			{
				if (custom == playerCustom.Name)
				{
					bool hairAllowed = true;
					if (playerCustom.Custom == CustomType.HairOnly)
					{
						foreach (int id in ids)
						{
							if (id >= 0 && id < ClothBase.Length && ClothBase[id].CantHair)
							{
								hairAllowed = false;
								break;
							}
						}
					}
					if (hairAllowed)
					{
						shown = true;
					}
					break;
				}
			}
			playerCustom.Object.SetActive(shown);
		}
	}

	/// <summary>
	/// Toggles only the cloth objects; customs keep whatever state they already had.
	/// </summary>
	public void setClothMenu(int[] ids)
	{
		LastCloth = ids;
		for (int i = 0; i < ClothBase.Length; i++)
		{
			bool active = false;
			foreach (int id in ids)
			{
				if (id == i)
				{
					active = true;
					break;
				}
			}
			ClothBase[i].AllObject.SetActive(active);
		}
	}

	public void SetLastClothAndBake(int[] ids, string[] customs)
	{
		LastCloth = ids;
		List<GameObject> toBake = new List<GameObject>(0);
		foreach (PlayerCustom playerCustom in PlayerCustoms)
		{
			bool shown = false;
			foreach (string custom in customs)
			{
				if (custom == playerCustom.Name)
				{
					bool hairAllowed = true;
					if (playerCustom.Custom == CustomType.HairOnly)
					{
						foreach (int id in ids)
						{
							if (id >= 0 && id < ClothBase.Length && ClothBase[id].CantHair)
							{
								hairAllowed = false;
								break;
							}
						}
					}
					if (hairAllowed)
					{
						shown = true;
					}
					break;
				}
			}
			playerCustom.Object.SetActive(shown);
		}
		for (int j = 0; j < ClothBase.Length; j++)
		{
			bool worn = false;
			foreach (int id in ids)
			{
				if (id == j)
				{
					worn = true;
					toBake.Add(ClothBase[id].AllObject);
					break;
				}
			}
			ClothBase[j].Renderer.enabled = worn;
		}
		newObjects = toBake.ToArray();
		Baker.AddDeleteGameObjects(newObjects, OldObjects, true);
		Baker.Apply();
		Transform result = Baker.meshCombiner.resultSceneObject.transform;
		// If switcher is missing, it is fetched from Virtual.Switcher once and then kept.
		if (!switcher)
		{
			switcher = Virtual.Switcher;
		}
		// In third-person view the baked result goes under this transform; in other views it goes
		// under Parrent.
		if (switcher.See == SeePack.Third)
		{
			bakeParent = base.transform;
		}
		else
		{
			bakeParent = Parrent;
		}
		result.SetParent(bakeParent);
		result.localPosition = zero;
		result.localRotation = identity;
		SkinnedMeshRenderer skinned = Baker.meshCombiner.targetRenderer.GetComponent<SkinnedMeshRenderer>();
		skinned.updateWhenOffscreen = true;
		skinned.transform.parent.parent = AllCloths;
		OldObjects = newObjects;
	}
}
