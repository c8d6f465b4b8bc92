/*
 * Keeps the player's progress in SaveInfo, written as protobuf to Save.ks, and currency-like
 * values in GarantedSave, written encrypted to GarantedSave.ks with a key read from PlayerPrefs.
 * Start loads both files, moves older PlayerPrefs values into GarantedSave and keeps a single
 * instance across scenes. When no save file exists, a new player gets a random shirt, pants and
 * shoes. Save writes both files, and quitting calls it once a save exists.
 */
using UnityEngine;
using System.IO;
using ProtoBuf;
using SevenZip.Compression.LZMA;

public class SaveSystem : MonoBehaviour
{
	private System.Action<bool> mAuthCallback;

	private bool mSaving = false;

	private Texture2D mScreenImage;

	private System.DateTime mLoadedTime;
	private System.TimeSpan mPlayingTime;
	public bool HasLastSave = false;
	bool TryLoad;
	GoogleControler GC;
	public int SaveVersion;
	Rect rect = new Rect(0,0,0,0);
	public SaveInfo SI;
	public GameObject PreSpawn;
	public GarantedSave GarantedSave;
	void OnLevelWasLoaded(){
		if (Application.loadedLevelName == "TheWorld") {
				if (Virtual.inNetwork && PhotonNetwork.isMasterClient || !Virtual.inNetwork) {
						if (Virtual.SaveSystem.SI.Build.Builds.Length > 0) {
								foreach (PlayerBuild MyBuild in Virtual.SaveSystem.SI.Build.Builds) {
										Virtual.Instantiate (MyBuild.NameInBase, MyBuild.position.Get, MyBuild.rotation.Get);
								}
						}
				}
		}
	}



	void Start()
	{
		GarantedSave = new GarantedSave (1000, 50);
		try{
			// A missing or unreadable file falls back to the same defaults; GetGaranted catches
			// decode errors itself, so this catch mainly covers the file read.
			GarantedSave = GetGaranted(File.ReadAllBytes(Application.persistentDataPath + "/GarantedSave.ks"));
		}catch{
			print ("Bad");
			GarantedSave = new GarantedSave(1000, 50);
		}
		if(PlayerPrefs.HasKey("Fuel")){
			// The older PlayerPrefs value is read once, converted, stored in GarantedSave, and
			// then its key is deleted, so this migration runs only on the first launch that finds
			// it.
			float fuel = int.MaxValue - PlayerPrefs.GetFloat("Fuel", 2.1474835e+09f);
			GarantedSave.Fuel = new SafeFloat(fuel);
			PlayerPrefs.DeleteKey("Fuel");
			SaveGaranted();
		}
		if(SI.MissionEnded == null){
			SI.MissionEnded = new Mission[0];
		}
		if(SI.MissionNaw == null){
			SI.MissionNaw = new Mission[0];
		}
		Virtual.PreSpawn = PreSpawn;
		if(PlayerPrefs.HasKey("Coins")){
			// Coins migrate the same way, with an XOR by 123 turning the stored value back into
			// the count.
			int coins = PlayerPrefs.GetInt("Coins", 915) ^ 123;
			GarantedSave.Coins = new SafeInt(coins);
			PlayerPrefs.DeleteKey("Coins");
			SaveGaranted();
		}
		rect = new Rect(0, 0, 0, 0);
		GC = FindObjectOfType<GoogleControler>();
		DontDestroyOnLoad(gameObject);
		// More than one object tagged Save means an earlier instance survived a scene load, so
		// this copy removes itself and the first one stays as Virtual.SaveSystem.
		if((GameObject.FindGameObjectsWithTag("Save").Length > 1)){
			DestroyImmediate(this.gameObject);
		}else{
			Virtual.SaveSystem = this;
			try{
				if(File.Exists(Application.persistentDataPath + "/Save.ks")){
					byte[] myFile = File.ReadAllBytes(Application.persistentDataPath + "/Save.ks");
					SetSave(myFile);
				}else{
					// Random.Range with ints excludes its upper bound, so shirts are 1 to 21 with
					// 4 turned into 3, pants are 1 to 5 with 4 turned into 5, and shoes are 1 to
					// 3.
					int outfitNumber = Random.Range(1, 22);
					if(outfitNumber == 4){
						outfitNumber--;
					}
					SI.Cloths[1].Name = "Shirt" + outfitNumber;
					SI.Cloths[1].howMuch = 1;
					SI.Cloths[1].maxHowMuch = 1;
					SI.Cloths[1].Health = 100;
					SI.Cloths[1].ItemType = ItemType.Shirt;
					SI.Cloths[1].Nulled = false;

					outfitNumber = Random.Range(1, 6);
					if(outfitNumber == 4){
						outfitNumber++;
					}
					SI.Cloths[2].Name = "Pants" + outfitNumber;
					SI.Cloths[2].howMuch = 1;
					SI.Cloths[2].maxHowMuch = 1;
					SI.Cloths[2].Health = 100;
					SI.Cloths[2].ItemType = ItemType.Plant;
					SI.Cloths[2].Nulled = false;

					SI.Cloths[3].Name = "Shoes" + Random.Range(1, 4);
					SI.Cloths[3].howMuch = 1;
					SI.Cloths[3].maxHowMuch = 1;
					SI.Cloths[3].Health = 100;
					SI.Cloths[3].ItemType = ItemType.Shoe;
					SI.Cloths[3].Nulled = false;
					HasLastSave = true;
				}
			}catch{
				// A save that cannot be parsed is deleted, and the game starts as if none existed.
				DeleteSave();
				HasLastSave = false;
				SI.infoSaved = false;
			}
		}
	}

	public void Save(){
		SaveGaranted ();
		File.WriteAllBytes(Application.persistentDataPath + "/Save.ks", GetSave());
	}
	private void SaveGaranted(){
		File.WriteAllBytes (Application.persistentDataPath + "/GarantedSave.ks", Garanted ());
	}

	public void DestroyTree(int id, int TerrainID){
		if(SI.Trees == null || SI.Trees.Length == 0){
			// The tree list is created lazily with one slot per terrain, and each terrain's entry
			// is created on first use.
			SI.Trees = new DestroyedTree[FindObjectOfType<Helper>().terrains.Length];
		}
		if(SI.Trees[TerrainID] == null){
			SI.Trees[TerrainID] = new DestroyedTree();
		}
		SI.Trees[TerrainID].AddID(id);
	}
	public void DeleteSave(){
		File.Delete(Application.persistentDataPath + "/Save.ks");
		HasLastSave = false;
	}

	byte[] Garanted(){
		byte[] bCompress;
		using(MemoryStream mem = new MemoryStream())
		{
			Serializer.Serialize(mem, GarantedSave);	
			bCompress = NoSecurity.EncryptText(mem.ToArray (),PlayerPrefs.GetString ("BCP"));
		}
		return bCompress;
	}
	GarantedSave GetGaranted(byte[] bt){
		try{
			byte[] bf = NoSecurity.DecryptText(bt, PlayerPrefs.GetString("BCP"));
			using (MemoryStream mem = new MemoryStream(bf))
                {
                        GarantedSave GS = Serializer.Deserialize<GarantedSave>(mem);
                        return GS;
                }	
		}catch{
			return new GarantedSave(1000, 50);
		}
	}
	public byte[] GetSave(){
		// infoSaved is raised only once there is player data, either a nonzero hp or a live
		// player.
		if(SI.hp != 0 || Virtual.Player != null){
			SI.infoSaved = true;
		}
		byte[] bCompress;
		using(MemoryStream mem = new MemoryStream())
		{
			Serializer.Serialize(mem, SI);
			HasLastSave = true;
			bCompress = mem.ToArray();
		}
		return bCompress;
	}
	public void SetSave(byte[] byt){
		using (MemoryStream mem = new MemoryStream(byt))
		{
			SI = Serializer.Deserialize<SaveInfo>(mem);
		}
		HasLastSave = true;
		// A menu model already in the scene gets the loaded items at once, without waiting for its
		// next poll.
		MenuModel menuModel = FindObjectOfType<MenuModel> ();
		if (menuModel) {
			menuModel.Cloths = SI.Cloths;
			menuModel.Items = SI.Items;
		}
	}
	static byte[] CompressFileLZMA(byte[] bt){
		return SevenZipHelper.Compress(bt);
	}
	static byte[] DecompressFileLZMA(byte[] bt){
		return SevenZipHelper.Decompress (bt);
	}

	string leaderboard = "LEADERBOARD_ID_PLACEHOLDER"; // leaderboard ID

	WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
	void OnApplicationQuit(){
		if(HasLastSave)
			Save();
	}
}
