/*
 * Holds the save data written and read with protobuf-net. SaveInfo is one player's snapshot, and
 * the smaller classes carry its parts: Vector3 and Quaternion copies, destroyed tree ids, placed
 * builds, weapon ammo and antidote timers. GarantedSave holds coins and fuel. Each field is
 * identified in the data by its ProtoMember number, not its name or order.
 */
using UnityEngine;
using ProtoBuf;
using SevenZip.Compression.LZMA;
using SevenZip.Compression.LZ;
using System;

[System.Serializable][ProtoContract]
public class SaveInfo
{
	/// <summary>
	/// The tag numbers do not follow declaration order. Renumbering a field, or giving its number
	/// to another field, would misread saves already written.
	/// </summary>
	[ProtoMember(12)]
	public Item[] Items;
	[ProtoMember(1)]
	public Item[] Cloths;
	[ProtoMember(2)]
	public float x;
	[ProtoMember(13)]
	public float y;
	[ProtoMember(14)]
	public float z;
	[ProtoMember(15)]
	public DestroyedTree[] Trees;
	[ProtoMember(3)]
	public float OrbitX;
	[ProtoMember(4)]
	public float OrbitY;
	[ProtoMember(5)]
	public float MouseX;
	[ProtoMember(6)]
	public float MouseY;
	[ProtoMember(7)]
	public float hp;
	[ProtoMember(8)]
	public float radiation;
	[ProtoMember(9)]
	public float water;
	[ProtoMember(10)]
	public float food;
	[ProtoMember(11)]
	public int SaveVersion;
	[ProtoMember(16)]
	public bool BloodOut;
	[ProtoMember(17)]
	public bool BoneBad;
	[ProtoMember(19)]
	public bool infoSaved;
	[ProtoMember(20)]
	public PlayerAllBuilds Build;
	[ProtoMember(21)]
	public Mission[] MissionNaw;
	[ProtoMember(22)]
	public Mission[] MissionEnded;
	[ProtoMember(23)]
	public Item[] SpearHeads;
	[ProtoMember(24)]
	public WeaponSaved[] Weapons;
	[ProtoMember(25)]
	public SaveAntidot[] SaveAnti;

	/// <summary>
	/// Vector3 itself is not stored; this property reads and writes the three tagged floats.
	/// </summary>
	public Vector3 position
	{
		get{return new Vector3(x,y,z);}
		set{
			x=value.x;
			y=value.y;
			z=value.z;
		}
	}
	public SaveInfo(){}
}
[System.Serializable][ProtoContract]
public class SaveAntidot
{
	[ProtoMember(1)]
	public ZoneState Zone;
	[ProtoMember(2)]
	public float NormalTime;
	public SaveAntidot(){}
	public SaveAntidot(AntiDot antidot)
	{
		Zone = antidot.Zone;
		// Stores the time left rather than the end time, because timeSinceLevelLoad restarts with
		// each level. For example, TimeEnd 130 at 100 seconds saves 30, and loading at 5 seconds
		// gives a new end of 35.
		NormalTime = antidot.TimeEnd - Time.timeSinceLevelLoad ;
	}
	public AntiDot GetAntidot()
	{
		return new AntiDot(Zone,NormalTime + Time.timeSinceLevelLoad);
	}
}
[System.Serializable][ProtoContract]
public class Vect3
{
	/// <summary>
	/// x, y and z use tags 3, 1 and 2, so the stored order differs from the field order; Quate does
	/// the same with tags 4, 1, 2, 3.
	/// </summary>
	[ProtoMember(3)]
	public float x;
	[ProtoMember(1)]
	public float y;
	[ProtoMember(2)]
	public float z;

	public Vect3(Vector3 v)
	{
		x = v.x;
		y = v.y;
		z = v.z;
	}
	public Vect3(){}

	public Vector3 Get
	{
		get{return new Vector3(x,y,z);}
	}
}
[System.Serializable][ProtoContract]
public class Quate
{
	[ProtoMember(4)]
	public float x;
	[ProtoMember(1)]
	public float y;
	[ProtoMember(2)]
	public float z;
	[ProtoMember(3)]
	public float w;

		public Quate(Quaternion v)
		{
			x = v.x;
			y = v.y;
			z = v.z;
		w = v.w;
		}
	public Quate(){}

		public Quaternion Get
		{
		get{return new Quaternion(x,y,z,w);}
		}
	}

[System.Serializable][ProtoContract]
public class DestroyedTree
{
	[ProtoMember(1)]
	public int[] ids;
	public DestroyedTree()
	{
        // The array starts empty so AddID always has something to copy.
        ids = new int[0];
   }
   public void AddID(int id)
   {
		// Each call copies the array into a list and back, growing it by one; an id that is
		// already there is added again.
		var idList = new System.Collections.Generic.List<int>(ids);
		idList.Add(id);
		ids = idList.ToArray();
	}
}
[System.Serializable][ProtoContract]
public class PlayerBuild
{
	[ProtoMember(1)]
	public string NameInBase;
	[ProtoMember(2)]
	public Vect3 position;
	[ProtoMember(3)]
	public Quate rotation;
	public PlayerBuild(){}
	public PlayerBuild(string nameInBase, Vector3 position, Quaternion rotation)
	{
		NameInBase = nameInBase;
		this.position = new Vect3(position);
		this.rotation = new Quate(rotation);
	}
}
[System.Serializable][ProtoContract]
public class PlayerAllBuilds
{
	[ProtoMember(1)]
	public PlayerBuild[] Builds;
	public PlayerAllBuilds()
	{
		Builds = new PlayerBuild[0];
	}
	public void AddBuild(string nameInBase, Vector3 position, Quaternion rotation)
	{
		PlayerBuild build = new PlayerBuild(nameInBase,position,rotation);
		// Uses the same copy-and-grow step as DestroyedTree.AddID, adding one PlayerBuild per
		// call.
		var buildList = new System.Collections.Generic.List<PlayerBuild>(Builds);
		buildList.Add(build);
		Builds = buildList.ToArray();
	}
}
[System.Serializable][ProtoContract]
public class GarantedSave
{
	[ProtoMember(1)]
	public SafeInt Coins;
	[ProtoMember(2)]
	public SafeFloat Fuel;
	[ProtoMember(3)]
	public string[] PlayerCustom;
	[ProtoMember(4)]
	public bool PlayerCustomSeted;
	[ProtoMember(5)]
	public bool AdDisabled;
	public GarantedSave(){}
	public GarantedSave (int coins, int Fuel)
	{
		Coins = new SafeInt(coins);
		this.Fuel = new SafeFloat(Fuel);
	}
}
[System.Serializable][ProtoContract]
public class WeaponSaved
{
	[ProtoMember(1)]
	public string Name;
	[ProtoMember(2)]
	public int AmmoIn;
	public WeaponSaved(string name, int ammo)
	{
		Name = name;
		AmmoIn = ammo;
	}
	public WeaponSaved(){}
}
