using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's item and outfit data as the scenes' inspectors would hold it: item definitions (with a
/// world pickup prefab each, tagged "Item") and the outfit pieces, hair and faces on a character model.
/// </summary>
public static class Catalogue
{
	public struct Def
	{
		public string Name; public ItemType Type; public bool Stack; public int Max;
		public Def(string name, ItemType type, bool stack = false, int max = 1) { Name = name; Type = type; Stack = stack; Max = max; }
	}

	public static readonly Def[] Defs = WithOutfit(new[] {
		new Def("Axe", ItemType.Axe), new Def("PickAxe", ItemType.PickAxe), new Def("Sword", ItemType.Sword),
		new Def("Spear", ItemType.Spear), new Def("Pistol", ItemType.Weapon), new Def("Rifle", ItemType.Weapon),
		new Def("Flamethrower", ItemType.Weapon), new Def("Grenade", ItemType.Weapon, true, 5),
		new Def("Meat", ItemType.Food, true, 10), new Def("Bottle", ItemType.Water, true, 10),
		new Def("Medkit", ItemType.Health, true, 5), new Def("Bandage", ItemType.Bandage, true, 10),
		new Def("Painkiller", ItemType.Painkiller, true, 10), new Def("AntiRad", ItemType.AntiRad, true, 5),
		new Def("AntiBio", ItemType.AntiBio, true, 5), new Def("AntiPoison", ItemType.AntiPoison, true, 5),
		new Def("Wood", ItemType.Default, true, 50), new Def("Stone", ItemType.Default, true, 50),
		new Def("Fuel", ItemType.Fuel, true, 10), new Def("Wall", ItemType.Spawn, true, 10),
		new Def("Helmet", ItemType.Kaska), new Def("Glasses", ItemType.Glass), new Def("Vest", ItemType.Bronik),
		new Def("Bag", ItemType.BackPack),
		new Def("PistolAmmo", ItemType.Default, true, 50), new Def("RifleAmmo", ItemType.Default, true, 50),
		new Def("Napalm", ItemType.Default, true, 10), new Def("SkullHead", ItemType.Head),
		new Def("Hat", ItemType.Kaska),
	});

	/// <summary>Adds the new-game outfit's pieces (ClothNames but the Hat, defined above) as items of their cloth types.</summary>
	static Def[] WithOutfit(Def[] items)
	{
		List<Def> defs = new List<Def>(items);
		foreach (string name in ClothNames())
			if (name != "Hat") defs.Add(new Def(name, name.StartsWith("Shirt") ? ItemType.Shirt : name.StartsWith("Pants") ? ItemType.Plant : ItemType.Shoe));
		return defs.ToArray();
	}

	/// <summary>Builds the item definitions, registering a pickup prefab per item under its name.</summary>
	public static ItemBase[] Items()
	{
		List<ItemBase> list = new List<ItemBase>();
		foreach (Def d in Defs)
		{
			Def def = d;
			GameObject pickup = Host.MakePrefab(def.Name, go => {
				go.tag = "Item";
				go.AddComponent<BoxCollider>();
				go.AddComponent<ItemInfer>().Name = def.Name;
				go.AddComponent<PhotonView>();
			});
			list.Add(new ItemBase { Name = def.Name, ShowName = def.Name, ItemType = def.Type, CanStack = def.Stack, MaxStock = def.Max, Icon = SceneKit.Sprite(def.Name), SpawnObject = pickup });
		}
		return list.ToArray();
	}

	/// <summary>Cloth names: Shirt1-21, Pants1-6, Shoes1-3 (the new-game outfit picks from these), a Hat that hides hair.</summary>
	public static IEnumerable<string> ClothNames()
	{
		for (int i = 1; i <= 21; i++) yield return "Shirt" + i;
		for (int i = 1; i <= 6; i++) yield return "Pants" + i;
		for (int i = 1; i <= 3; i++) yield return "Shoes" + i;
		yield return "Hat";
	}

	/// <summary>Adds the outfit pieces under a character model: each a child with a skinned renderer.</summary>
	public static ClothBase[] Clothes(Transform model)
	{
		List<ClothBase> list = new List<ClothBase>();
		foreach (string name in ClothNames())
		{
			GameObject piece = SceneKit.Obj(name, model);
			SkinnedMeshRenderer r = piece.AddComponent<SkinnedMeshRenderer>();
			r.sharedMesh = new Mesh { name = name };
			r.enabled = false;
			list.Add(new ClothBase { Name = name, Icon = SceneKit.Sprite(name), AllObject = piece, Renderer = r, CantHair = name == "Hat" });
		}
		return list.ToArray();
	}

	/// <summary>Hair (hidden under a CantHair cloth) and face choices under a character model.</summary>
	public static PlayerCustom[] Hair(Transform model) { return Customs(model, "Hair", CustomType.HairOnly, 3); }
	public static PlayerCustom[] Face(Transform model) { return Customs(model, "Face", CustomType.None, 3); }

	static PlayerCustom[] Customs(Transform model, string prefix, CustomType type, int count)
	{
		PlayerCustom[] customs = new PlayerCustom[count];
		for (int i = 0; i < count; i++)
			customs[i] = new PlayerCustom { Name = prefix + (i + 1), Custom = type, Object = SceneKit.Obj(prefix + (i + 1), model) };
		return customs;
	}
}
