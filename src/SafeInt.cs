using System;
using ProtoBuf;

/// <summary>
/// An int kept in the protected save (GarantedSave). The value is held plainly; + and - with an
/// int give a new SafeInt, and ToString gives the number as text.
/// </summary>
[Serializable, ProtoContract]
public class SafeInt
{
	[ProtoMember(1)]
	private int value;

	public SafeInt(){}
	public SafeInt(int value)
	{
		this.value = value;
	}

	public int GetValue()
	{
		return value;
	}

	public static SafeInt operator +(SafeInt a, int b)
	{
		return new SafeInt(a.value + b);
	}

	public static SafeInt operator -(SafeInt a, int b)
	{
		return new SafeInt(a.value - b);
	}

	public override string ToString()
	{
		return value.ToString();
	}
}
