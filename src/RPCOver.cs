/*
 * Turns int and string arrays into Base64 text with protobuf-net, and back again, so they can
 * travel as one string. Each encoder has one matching decoder.
 */
using System;
using System.IO;
using ProtoBuf;

public static class RPCOver
{
	public static string GetBytes(string[] strings)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			Serializer.Serialize(memoryStream, strings);
			return Convert.ToBase64String(memoryStream.ToArray());
		}
	}

	public static string GetBytes(int[] values)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			Serializer.Serialize(memoryStream, values);
			return Convert.ToBase64String(memoryStream.ToArray());
		}
	}

	/// <summary>
	/// Throws FormatException on text that is not valid Base64. Text from the int encoder belongs
	/// to GetInt.
	/// </summary>
	public static string[] GetString(string base64)
	{
		using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(base64)))
		{
			return Serializer.Deserialize<string[]>(memoryStream);
		}
	}

	public static int[] GetInt(string base64)
	{
		using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(base64)))
		{
			return Serializer.Deserialize<int[]>(memoryStream);
		}
	}
}
