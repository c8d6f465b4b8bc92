using System.Security.Cryptography;
using System.Text;
using Xunit;

public class SaveDataTests : HostTest
{
	[Fact]
	public void RPCOverRoundTripsStringAndIntArrays()
	{
		// The arrays include an empty string, zero, a negative number and int.MaxValue, and each
		// must round trip unchanged.
		string[] names = { "Shirt3", "", "Pants5" };
		Assert.Equal(names, RPCOver.GetString(RPCOver.GetBytes(names)));
		int[] ids = { 7, 0, -3, int.MaxValue };
		Assert.Equal(ids, RPCOver.GetInt(RPCOver.GetBytes(ids)));
	}

	[Fact]
	public void NoSecurityKeyIsAcceptedAndForeignKeysAreNot()
	{
		NoSecurity.Init();
		string key = NoSecurity.GenerateKey();
		Assert.True(NoSecurity.CheckKey(key));
		// An empty string and a key not made by GenerateKey are both rejected.
		Assert.False(NoSecurity.CheckKey(""));
		Assert.False(NoSecurity.CheckKey("CydevioKey1"));
	}

	[Fact]
	public void NoSecurityEncryptionNeedsTheSamePassword()
	{
		byte[] plain = Encoding.UTF8.GetBytes("coins and fuel");
		byte[] sealedBytes = NoSecurity.EncryptText(plain, "CydevioKey42");
		Assert.NotEqual(plain, sealedBytes);
		Assert.Equal(plain, NoSecurity.DecryptText(sealedBytes, "CydevioKey42"));
		// Decrypting with a different password must throw a CryptographicException or a subtype,
		// not return other bytes.
		Assert.ThrowsAny<CryptographicException>(() => NoSecurity.DecryptText(sealedBytes, "CydevioKey43"));
	}
}
