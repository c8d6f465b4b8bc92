/*
 * Progress of one mission. Only the four numbered fields go into protobuf data; MyBank, which the
 * two-argument constructor sets, is left out.
 */
using System;
using ProtoBuf;
using UnityEngine;

[Serializable, ProtoContract]
public class Mission
{
	[ProtoMember(1)]
	public string Name;
	[ProtoMember(2)]
	public bool Ended;
	[ProtoMember(3)]
	public int MobKilled;
	[ProtoMember(4)]
	public bool CoinGeted;
	public MissionBank MyBank;
	public Mission()
	{
	}

	public Mission(string name, MissionBank Bank)
	{
		MyBank = Bank;
		Name = name;
	}
}
