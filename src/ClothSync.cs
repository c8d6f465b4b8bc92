using System.Collections.Generic;
using DigitalOpus.MB.Core;
using UnityEngine;

/// <summary>
/// Shows a player's outfit. ids are indices into ClothBase, and PlayerCustoms are names matched
/// against PlayerCustom.Name.
/// </summary>
public class ClothSync : MonoBehaviour
{
	public Inventory inv;
	public int[] LastCloth;
	public ClothBase[] ClothBase;
	public MB3_MeshBaker Baker;
	public GameObject[] goes;
	private GameObject[] OldObjects;
	private GameObject[] tryobjects;
	private Vector3 zero = Vector3.zero;
	private Quaternion identity = Quaternion.identity;
	public Transform Parrent;
	public Switcher switcher;
	private Transform TheParrent;
	public PlayerCustom[] PlayerCustoms;
	public Transform AllCloths;
	private Vector3 one = Vector3.one;
	/// <summary>
	/// Baking variant: the selected cloth objects are merged by Mesh Baker and the source renderers
	/// are hidden.
	/// </summary>
	[PunRPC]
	private void SyncCloth(int[] ids, string[] PlayerCustoms)
	{
		LastCloth = ids;
		List<GameObject> list = new List<GameObject>(0);
		for (int i = 0; i < ClothBase.Length; i++)
		{
			bool flag = false;
			int[] array = ids;
			foreach (int num in array)
			{
				if (num == i)
				{
					flag = true;
					// Duplicate ids add an object only once, because the search breaks on the
					// first match for each index.
					list.Add(ClothBase[num].AllObject);
					break;
				}
			}
			ClothBase[i].Renderer.enabled = flag;
		}
		PlayerCustom[] playerCustoms = this.PlayerCustoms;
		foreach (PlayerCustom playerCustom in playerCustoms)
		{
			bool flag2 = false;
			string[] array2 = PlayerCustoms;
			foreach (string text in array2)
			{
				if (text == playerCustom.Name)
				{
					bool flag3 = true;
					// A HairOnly custom stays hidden when any worn cloth has CantHair. The bounds
					// check guards against out-of-range ids.
					if (playerCustom.Custom == CustomType.HairOnly)
					{
						int[] array3 = ids;
						foreach (int num2 in array3)
						{
							if (num2 >= 0 && num2 < ClothBase.Length && ClothBase[num2].CantHair)
							{
								flag3 = false;
								break;
							}
						}
					}
					if (flag3)
					{
						flag2 = true;
					}
					break;
				}
			}
			playerCustom.Object.SetActive(flag2);
		}
		tryobjects = list.ToArray();
		// OldObjects is null on the first call, so nothing is removed. Later calls replace the
		// previous set.
		Baker.AddDeleteGameObjects(tryobjects, OldObjects, true);
		Baker.Apply();
		Transform transform = Baker.meshCombiner.resultSceneObject.transform;
		if (!Parrent)
		{
			Parrent = base.transform;
		}
		transform.SetParent(Parrent);
		transform.localPosition = zero;
		transform.localRotation = identity;
		SkinnedMeshRenderer component = Baker.meshCombiner.targetRenderer.GetComponent<SkinnedMeshRenderer>();
		// Keeps the baked skinned mesh updating even when its original bounds leave the view.
		component.updateWhenOffscreen = true;
		component.transform.parent.parent = AllCloths;
		if (PhotonNetwork.isNonMasterClientInRoom)
		{
			component.gameObject.layer = 0;
		}
		// Remembered so the next bake can delete exactly these objects.
		OldObjects = tryobjects;
	}

	private PlayerCustom FindCustom(string Custom)
	{
		PlayerCustom[] playerCustoms = PlayerCustoms;
		foreach (PlayerCustom playerCustom in playerCustoms)
		{
			if (playerCustom.Name == Custom)
			{
				return playerCustom;
			}
		}
		return null;
	}

	/// <summary>
	/// Non-baking variant: whole cloth objects are toggled instead of renderers.
	/// </summary>
	[PunRPC]
	public void SetCloth(int[] ids, string[] PlayerCustoms)
	{
		LastCloth = ids;
		PlayerCustom[] playerCustoms = this.PlayerCustoms;
		foreach (PlayerCustom playerCustom in playerCustoms)
		{
			bool flag = false;
			string[] array = PlayerCustoms;
			foreach (string text in array)
			{
				if (text == playerCustom.Name)
				{
					bool flag2 = true;
					if (playerCustom.Custom == CustomType.HairOnly)
					{
						int[] array2 = ids;
						foreach (int num in array2)
						{
							if (num >= 0 && num < ClothBase.Length && ClothBase[num].CantHair)
							{
								flag2 = false;
								break;
							}
						}
					}
					if (flag2)
					{
						flag = true;
					}
					break;
				}
			}
			playerCustom.Object.SetActive(flag);
		}
		for (int j = 0; j < ClothBase.Length; j++)
		{
			bool active = false;
			int[] array3 = ids;
			foreach (int num2 in array3)
			{
				if (num2 == j)
				{
					active = true;
					break;
				}
			}
			ClothBase[j].AllObject.SetActive(active);
		}
	}

	public void setCloth(int[] ids, string[] PlayerCustoms)
	{
		LastCloth = ids;
		for (int i = 0; i < ClothBase.Length; i++)
		{
			bool active = false;
			int[] array = ids;
			foreach (int num in array)
			{
				if (num == i)
				{
					active = true;
					break;
				}
			}
			ClothBase[i].AllObject.SetActive(active);
		}
		PlayerCustom[] playerCustoms = this.PlayerCustoms;
		foreach (PlayerCustom playerCustom in playerCustoms)
		{
			bool flag = false;
			string[] array2 = PlayerCustoms;
			foreach (string text in array2)
			{
				if (text == playerCustom.Name)
				{
					bool flag2 = true;
					if (playerCustom.Custom == CustomType.HairOnly)
					{
						int[] array3 = ids;
						foreach (int num2 in array3)
						{
							if (num2 >= 0 && num2 < ClothBase.Length && ClothBase[num2].CantHair)
							{
								flag2 = false;
								break;
							}
						}
					}
					if (flag2)
					{
						flag = true;
					}
					break;
				}
			}
			playerCustom.Object.SetActive(flag);
		}
	}

	/// <summary>
	/// Used by the menu: toggles cloth only and leaves the PlayerCustoms unchanged.
	/// </summary>
	public void setClothMenu(int[] ids)
	{
		LastCloth = ids;
		for (int i = 0; i < ClothBase.Length; i++)
		{
			bool active = false;
			int[] array = ids;
			foreach (int num in array)
			{
				if (num == i)
				{
					active = true;
					break;
				}
			}
			ClothBase[i].AllObject.SetActive(active);
		}
	}

	/// <summary>
	/// Local bake. In third person the mesh is parented to this object, otherwise to Parrent.
	/// </summary>
	public void SetLastClothAndBake(int[] ids, string[] PlayerCustoms)
	{
		LastCloth = ids;
		List<GameObject> list = new List<GameObject>(0);
		PlayerCustom[] playerCustoms = this.PlayerCustoms;
		foreach (PlayerCustom playerCustom in playerCustoms)
		{
			bool flag = false;
			string[] array = PlayerCustoms;
			foreach (string text in array)
			{
				if (text == playerCustom.Name)
				{
					bool flag2 = true;
					if (playerCustom.Custom == CustomType.HairOnly)
					{
						int[] array2 = ids;
						foreach (int num in array2)
						{
							if (num >= 0 && num < ClothBase.Length && ClothBase[num].CantHair)
							{
								flag2 = false;
								break;
							}
						}
					}
					if (flag2)
					{
						flag = true;
					}
					break;
				}
			}
			playerCustom.Object.SetActive(flag);
		}
		for (int j = 0; j < ClothBase.Length; j++)
		{
			bool flag3 = false;
			int[] array3 = ids;
			foreach (int num2 in array3)
			{
				if (num2 == j)
				{
					flag3 = true;
					list.Add(ClothBase[num2].AllObject);
					break;
				}
			}
			ClothBase[j].Renderer.enabled = flag3;
		}
		tryobjects = list.ToArray();
		Baker.AddDeleteGameObjects(tryobjects, OldObjects, true);
		Baker.Apply();
		Transform transform = Baker.meshCombiner.resultSceneObject.transform;
		// Falls back to the global Switcher when none is assigned.
		if (!switcher)
		{
			switcher = Virtual.Switcher;
		}
		if (switcher.See == SeePack.Third)
		{
			TheParrent = base.transform;
		}
		else
		{
			TheParrent = Parrent;
		}
		transform.SetParent(TheParrent);
		transform.localPosition = zero;
		transform.localRotation = identity;
		SkinnedMeshRenderer component = Baker.meshCombiner.targetRenderer.GetComponent<SkinnedMeshRenderer>();
		component.updateWhenOffscreen = true;
		component.transform.parent.parent = AllCloths;
		OldObjects = tryobjects;
	}
}
