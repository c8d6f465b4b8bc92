using System;
using ProtoBuf;

/// <summary>
/// A float kept in the protected save (GarantedSave). The value is held plainly; ToString gives
/// the number as text.
/// </summary>
[Serializable, ProtoContract]
public class SafeFloat
{
	[ProtoMember(1)]
	private float value;

	public SafeFloat(){}
	public SafeFloat(float value)
	{
		this.value = value;
	}

	public float GetValue()
	{
		return value;
	}

	public override string ToString()
	{
		return value.ToString();
	}
}
