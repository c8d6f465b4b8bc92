using System;
using System.IO;
using ProtoBuf;

public static class RPCOver
{
	/// <summary>
	/// Both string and int arrays are protobuf-encoded and then Base64-wrapped, so they travel as a
	/// plain string. The decoders must use the matching element type.
	/// </summary>
	public static string GetBytes(string[] str)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			Serializer.Serialize(memoryStream, str);
			return Convert.ToBase64String(memoryStream.ToArray());
		}
	}

	public static string GetBytes(int[] str)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			Serializer.Serialize(memoryStream, str);
			return Convert.ToBase64String(memoryStream.ToArray());
		}
	}

	public static string[] GetString(string b)
	{
		using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(b)))
		{
			return Serializer.Deserialize<string[]>(memoryStream);
		}
	}

	public static int[] GetInt(string b)
	{
		using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(b)))
		{
			return Serializer.Deserialize<int[]>(memoryStream);
		}
	}
}
