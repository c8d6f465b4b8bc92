/*
 * Holds a small set of random integers that make up a player key, builds key strings from them and
 * checks key strings against them, and wraps AES encryption of byte arrays under a text password.
 * Init must run before GenerateKey or CheckKey, since both read Keys, and calls to Init after the
 * first do nothing. The encryption pair hashes the password with SHA-256, derives the AES key and
 * IV from that hash, and passes the data through a CryptoStream in CBC mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using UnityEngine.UI;

public static class NoSecurity{
	/// <summary>
	/// Keys holds the one to four values made by Init, and seed holds the seed set before each
	/// value was drawn.
	/// </summary>
	private static int[] Keys, seed;
	private static bool Inited = false;
	
	//Initialize Predefined Security {#Mainly for servers};
	public static void Init(){
		if (!Inited){
			List<int> TmpKey = new List<int>(0);
			List<int> TmpSeed = new List<int>(0);
			int max = int.MaxValue;
			// The upper bound 5 is excluded, so Count is between 1 and 4.
			int Count = UnityEngine.Random.Range(1,5);
			for (int i=0;i<Count;i++){
				int Seed = Random.Range(0,max);
				// This reseeds Unity's shared generator, so later UnityEngine.Random results
				// anywhere follow from this seed.
				Random.seed = Seed;
				TmpKey.Add(SecureRange(max));
				TmpSeed.Add(Seed);
			}
			Keys = TmpKey.ToArray();
			seed = TmpSeed.ToArray();
			Inited = true;
		}
	}
	//Cryptographically strong number in [0, max);
	private static int SecureRange(int max){
		byte[] buffer = new byte[4];
		using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider()){
			rng.GetBytes(buffer);
		}
		// Masking with int.MaxValue clears the sign bit so the modulo is never negative: bytes
		// read as -5 become 2147483643, and with max 10 that gives 3. max must be above zero.
		return (System.BitConverter.ToInt32(buffer, 0) & int.MaxValue) % max;
	}
	//Generate key;
	public static string GenerateKey(){
		string Result = string.Empty;
		// Emits one marker-plus-number segment per stored key, but each number is drawn at random
		// from Keys, so values may repeat and some may be left out.
		for (int i=0;i<Keys.Length;i++){
			Result+="CydevioKey";
			Result+=Keys[Random.Range(0,Keys.Length)];
		}
		return Result;
	}
	//Checking Player Key;
	public static bool CheckKey(string Key){
		// Splits on the marker and counts segments whose number is in Keys, then accepts only if
		// that count equals Keys.Length. With Keys {7, 9}, segments 7 and 9 pass, as do 7 and 7,
		// and so do 7, 9 and 3, because unmatched segments are not counted; 7 alone fails. A
		// segment that is not an integer makes int.Parse throw.
		if (Key.Length > 0){
			string[] spl;
			spl = new string[]{"CydevioKey"};
			string[] splitted = Key.Split(spl,System.StringSplitOptions.RemoveEmptyEntries);
			int Goods = 0;
			for (int i=0;i<splitted.Length;i++){
				bool Found = false;
				int iKey = int.Parse(splitted[i]);
				foreach (int k in Keys){
					if (iKey == k){
						Found = true;
						break;
					}
				}
				if (Found){Goods++;}
			}
			if (Goods == Keys.Length){
				return true;
			}
			//Not accepted;
			return false;
		}else{
			return false;
		}
	}
	//For Data security
	private static byte[] AES_Encrypt(byte[] bytesToBeEncrypted, byte[] passwordBytes)
    {
      byte[] encryptedBytes = null;
 
        // Set your salt here, change it to meet your flavor:
        // The salt bytes must be at least 8 bytes.
      byte[] saltBytes = new byte[] { 0,0,0,0,0,0,0,0 };
 
      using (MemoryStream ms = new MemoryStream())
        {
      using (RijndaelManaged AES = new RijndaelManaged())
            {
          // Key takes the first 32 derived bytes and IV the next 16, so both follow from the
          // password alone and decryption can rebuild them.
          AES.KeySize = 256;
          AES.BlockSize = 128;
 
          // Rfc2898DeriveBytes is PBKDF2 with 1000 iterations; decryption must use the same
          // password bytes, salt and count to get the same key.
          var key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);
          AES.Key = key.GetBytes(AES.KeySize / 8);
          AES.IV = key.GetBytes(AES.BlockSize / 8);
 
          AES.Mode = CipherMode.CBC;
 
        using (var cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                {
            cs.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
            // Closing the CryptoStream flushes the final padded block into ms; calling ToArray
            // before this would miss it.
            cs.Close();
                }
            encryptedBytes = ms.ToArray();
        }
    }
    return encryptedBytes;
    }
  //For data security
  private static byte[] AES_Decrypt(byte[] bytesToBeDecrypted, byte[] passwordBytes)
    {
      byte[] decryptedBytes = null;
 
        // Set your salt here, change it to meet your flavor:
        // The salt bytes must be at least 8 bytes.
      byte[] saltBytes = new byte[] { 0,0,0,0,0,0,0,0 };
 
      using (MemoryStream ms = new MemoryStream())
        {
      using (RijndaelManaged AES = new RijndaelManaged())
            {
          AES.KeySize = 256;
          AES.BlockSize = 128;
 
          var key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);
          AES.Key = key.GetBytes(AES.KeySize / 8);
          AES.IV = key.GetBytes(AES.BlockSize / 8);
 
          AES.Mode = CipherMode.CBC;
 
        using (var cs = new CryptoStream(ms, AES.CreateDecryptor(), CryptoStreamMode.Write))
                {
            cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
            // With a wrong password or damaged input, the padding check can throw a
            // CryptographicException when the stream closes.
            cs.Close();
                }
            decryptedBytes = ms.ToArray();
        }
    }
    return decryptedBytes;
    }
	public static byte[] EncryptText(byte[] bytesToBeEncrypted, string password)
    {
      // Hashing first gives a fixed 32-byte input for any password length; DecryptText must
      // receive the same password text to undo the encryption.
      byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
      passwordBytes = SHA256.Create().ComputeHash(passwordBytes);
 
      return AES_Encrypt(bytesToBeEncrypted, passwordBytes);
    }
  public static byte[] DecryptText(byte[] bytesToBeDecrypted, string password)
    {
      byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
      passwordBytes = SHA256.Create().ComputeHash(passwordBytes);
 
      return AES_Decrypt(bytesToBeDecrypted, passwordBytes);
    }
}
