/*
 * Drives the main menu. Each frame it shows only the page whose Menu matches curMenu, does
 * per-state work for loading, exit and character customization, eases the camera toward the
 * selected viewpoint, and turns hair and face models on or off to match CustomedPlayer. Buttons
 * call HairEdit, FaceEdit and CameraEdit to cycle indexes, ChangeMenu to switch state, SaveCustom
 * to keep the chosen look, and StartGame or LoadLevel to load GameScene asynchronously. Start must
 * run first, because it finds the SaveSystem that Update and SaveCustom read, and it sends players
 * with no saved look to the customization page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

	public CurMenu curMenu;
	public MenuPage[] Page;
	public string GameScene;

	/// <summary>
	/// Set by the load coroutines; Update reads its progress while curMenu is Loading and skips the
	/// bar while it is still null.
	/// </summary>
	private AsyncOperation LoadGame;
	
	public Image LoadSlider;

	[HideInInspector]
	public bool LevelLoadNaw;

	//Main Panel
	public GameObject MainPanel;

	//Save system
	public SaveSystem SaveSystem;
	//GC
	private GoogleControler GC;

	//Public textures
	public Image Loading;

	//Custom player obj
	public PlayerCustom[] Hair;
	public PlayerCustom[] Face;
	public Text HairSeted;
	public Text FaceSeted;

	//Custom player storage
	public int curHair;
	public int curFace;

	//if custom player is in sys
	private bool NawSyncCustom;
	//Main camera
	public Transform Camera;
	//Main camera Position
	
	private int curCameraPoint;
	public Transform[] CameraPositions;

	//Cloths
	public ClothSync ClothSyncer;

	string leaderboard = "YOUR_LEADERBOARD_ID";
	string achievement = "YOUR_ACHIEVEMENT_ID";
	string incremental = "YOUR_LEADERBOARD_ID";

	//Multiplayer

	public string[] CustomedPlayer = new string[2];

	void Start () {
		GC = FindObjectOfType<GoogleControler>();
	 	SaveSystem = FindObjectOfType<SaveSystem>();

		Time.timeScale = 1;
		//Loading Get level
		if (!SaveSystem.GarantedSave.PlayerCustomSeted){
			curMenu = CurMenu.CustomPlayer;
		}else{
			CustomedPlayer = SaveSystem.GarantedSave.PlayerCustom;
		}
	}

	/// <summary>
	/// A negative id steps back and any other value steps forward, wrapping at both ends: with 4
	/// hair entries, stepping forward from 3 gives 0 and stepping back from 0 gives 3. FaceEdit and
	/// CameraEdit follow the same rule.
	/// </summary>
	public void HairEdit(int id){
		if (id < 0){
			if (curHair > 0){
					curHair--;
			}else{
				curHair = (Hair.Length-1);
			}	
		}else{
			if (curHair < (Hair.Length-1)){
					curHair++;
			}else{
				curHair = 0;
			}
		}
	}

	public void FaceEdit(int id){
		if (id < 0){
			if (curFace > 0){
					curFace--;
			}else{
				curFace = (Face.Length-1);
			}	
		}else{
			if (curFace < (Face.Length-1)){
					curFace++;
			}else{
				curFace = 0;
			}
		}
	}

	public void CameraEdit(int id){
		if (id < 0){
			if (curCameraPoint > 0){
				curCameraPoint--;
			}else{
				curCameraPoint = CameraPositions.Length-1;
			}
		}else{
			if (curCameraPoint < CameraPositions.Length-1){
				curCameraPoint++;
			}else{
				curCameraPoint = 0;
			}
		}
	}
	
	// Simple menu controler
	void Update () {
		//Update pages
		foreach (MenuPage page in Page){
			if (page.Menu == curMenu){
				page.Main.SetActive(true);
				if (page.PageName){
					page.PageName.text = page.pageName + ":";
				}
			}else{
				page.Main.SetActive(false);
			}
		}

		//Prepare to start game
		switch (curMenu){
		//Activating loading screen
		case CurMenu.Loading:
			MainPanel.SetActive(false);
			if (LoadGame != null){
				// Progress is shifted up by 0.1 before it fills the bar, so progress 0.5 fills
				// 0.6, and anything from 0.9 up fills it completely because fillAmount is clamped
				// to 0..1.
				LoadSlider.fillAmount = LoadGame.progress + 0.1f;
			}
			break;

		case CurMenu.Exit:
			MainPanel.SetActive(false);
			Application.Quit();
			break;
			
		case CurMenu.CustomPlayer:
			// The current picks are copied into CustomedPlayer every frame while customizing, so
			// the preview below and SaveCustom always see the latest choice; the labels show the
			// indexes counted from 1.
			CustomedPlayer[0] = Hair[curHair].Name;
			CustomedPlayer[1] = Face[curFace].Name;

			HairSeted.text = ""+(curHair+1);
			FaceSeted.text = ""+(curFace+1);
			MainPanel.SetActive(false);
		break;

		//If we are not loading
		default:
			MainPanel.SetActive(true);
			break;

		}

		//Move camera
		Camera.position = Vector3.Lerp(Camera.position, CameraPositions[curCameraPoint].position,Time.deltaTime*15);
		Camera.rotation = Quaternion.Lerp(Camera.rotation, CameraPositions[curCameraPoint].rotation,Time.deltaTime*15);

		//Custom player
		foreach (PlayerCustom PlC in Hair){
			if (PlC.Name == CustomedPlayer[0]){
				//Hair is hidden when a worn cloth covers it
				bool ShowHair = true;
				foreach (Item Cloth in SaveSystem.SI.Cloths){
					foreach (ClothBase Base in ClothSyncer.ClothBase){
						// The break leaves only the inner loop, so later cloths are still checked,
						// but nothing can set ShowHair back to true once it is false.
						if (Base.Name == Cloth.Name && Base.CantHair && !Cloth.Nulled){
							ShowHair = false;
							break;
						}
					}
				}
				PlC.Object.SetActive(ShowHair);
			}else{
				PlC.Object.SetActive(false);
			}
		}

		foreach (PlayerCustom PlC in Face){
			if (PlC.Name == CustomedPlayer[1]){
				PlC.Object.SetActive(true);
			}else{
				PlC.Object.SetActive(false);
			}
		}

		// Leaving customization resets the viewpoint, so the camera eases back to the first
		// position.
		if (curMenu != CurMenu.CustomPlayer){
			curCameraPoint = 0;
		}

	}

	/// <summary>
	/// Linear search of ClothSyncer.PlayerCustoms by name; returns null when no entry matches.
	/// </summary>
	private PlayerCustom FindCustom(string Custom){
		foreach (PlayerCustom PlC in ClothSyncer.PlayerCustoms){
			if (PlC.Name == Custom){
				return PlC;
			}
		}
		return null;
	}

	/*
	*	Starting game in single player;
	*
	*/
	public void StartGame(){
		ChangeMenu("Loading");
		StartCoroutine("WaitLoading");
	}

	IEnumerator WaitLoading(){
		LoadGame = SceneManager.LoadSceneAsync(GameScene);
		
		while (!LoadGame.isDone){
			
			// Yielding the AsyncOperation resumes the coroutine once loading has finished, so the
			// loop body normally runs only once.
			yield return LoadGame;
		}

		LoadGame.allowSceneActivation = true;
	}

	public IEnumerator LoadLevel(){
		ChangeMenu("Loading");
		// The integer Random.Range excludes its upper bound, so this picks one of the ten sprites
		// L1 to L10.
		Loading.sprite = Resources.Load<Sprite>("L"+Random.Range(1,11));
		// Waiting for the end of the frame lets the loading page and its sprite be drawn before
		// the scene load starts.
		yield return new WaitForEndOfFrame();

		// Stays true for the whole load and is cleared only after it completes.
		LevelLoadNaw = true;
		LoadGame = SceneManager.LoadSceneAsync(GameScene);
		while (!LoadGame.isDone){
			yield return LoadGame;
		}
		
		LoadGame.allowSceneActivation = true;
		LevelLoadNaw = false;
		Resources.UnloadUnusedAssets();
		
	}

	/// <summary>
	/// Any value other than "Auth" must be a CurMenu name, or Enum.Parse throws. Exit, Achivement
	/// and Top carry out their action and leave curMenu unchanged; every other state becomes the
	/// current page, and Loading also picks a new loading sprite.
	/// </summary>
	public void ChangeMenu(string str){
		if (str != "Auth"){
			CurMenu Menu;
			Menu = (CurMenu)System.Enum.Parse(typeof(CurMenu), str);
			if (Menu == CurMenu.Loading){
				Loading.sprite = Resources.Load<Sprite>("L"+Random.Range(1,11));
				curMenu = Menu;
				
			}else if (Menu == CurMenu.Exit){
				Application.Quit ();
			}else if (Menu == CurMenu.Achivement){
				GC.ShowAchivement();
				
			}else if (Menu == CurMenu.Top){
				GC.ShowLeaderboard();
				
			}else if (Menu == CurMenu.Multiplayer){
				
				if (PhotonNetwork.connectionState == ConnectionState.Connected && PhotonNetwork.connectedAndReady){
					curMenu = Menu;
				}else{
					curMenu = Menu;
				}
			}
			else{
				curMenu = Menu;
			}
		}else{
			//Google play setup
			SA_Singleton<GooglePlayConnection>.Instance.connect();
		}
	}

	/// <summary>
	/// Returns the first page registered for the given state, or null when none is.
	/// </summary>
	private MenuPage FindPage(CurMenu c){
		for (int i=0;i<Page.Length;i++){
			if (Page[i].Menu == c){
				return Page[i];
			}
		}
		return null;
	}
	/*
	*Save custom to save system;
	*
	*/
	public void SaveCustom(){
		// Stores the look and marks it as chosen so that Start skips customization next time,
		// writes the save, then opens the single-player page.
		SaveSystem.GarantedSave.PlayerCustom = CustomedPlayer;
		SaveSystem.GarantedSave.PlayerCustomSeted = true;
		SaveSystem.Save();
		ChangeMenu(CurMenu.Singleplayer.ToString());
	}
	

}
