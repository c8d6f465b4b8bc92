/*
 * Runs the multiplayer menu as a set of pages switched by GO, starting on the server list. Connect
 * shows the try-connect page and starts a coroutine. For an ordinary room it retries
 * PhotonNetwork.JoinRoom every five seconds until a thirty-second deadline. For a room whose name
 * contains the password marker, it opens the password page and keeps the room for PassConnect,
 * which checks it against the text entered through PasswordChange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MultiPlayer : MonoBehaviour {

	//Menu control
	public MPMenu Menu;
	public MPPage[] Pages;

	public Text TryConnect;

	public Translator TTryConnect;

	private RoomInfo passwordRoom;

	public Image wrongPassword;

	//Create game
	private string Password;
	public Toggle UsePassword;
	public GameObject PasswordField;

	void Start () {
		GO(MPMenu.ServerList.ToString());
	}
	
	// Update is called once per frame
	void Update () {
		// The password field is shown only while the toggle is on.
		PasswordField.SetActive(UsePassword.isOn);
	}

	public void Connect(RoomInfo data){
		GO (MPMenu.TryConnect.ToString());
		StartCoroutine("connect", data);
	}

	private IEnumerator connect(RoomInfo data){
		Debug.Log("Password protected room: " + data.name.Contains("PASSWORD_"));
		if (!data.name.Contains("PASSWORD_")){
			// The deadline is 30 seconds ahead on the level clock; with 5-second waits this allows
			// about six join attempts, and each attempt adds a dot to the status text.
			float tryTime = Time.timeSinceLevelLoad+(30); 
			string dots = string.Empty;
			int tries = 0;
			while (tryTime > Time.timeSinceLevelLoad){
				if (!Virtual.InNetwork()){
					dots += ".";
					tries++;
					TryConnect.text = TTryConnect.LastText+" "+tries+dots;
					PhotonNetwork.JoinRoom(data.name);
					

					yield return new WaitForSeconds(5);
				}else{
					// Retrying stops as soon as Virtual.InNetwork reports true, and BreakConnect
					// is not called on that path.
					yield break;
				}
			}
			// Reached only when the deadline passes without joining, which returns the player to
			// the server list.
			BreakConnect();
		}else{
			wrongPassword.enabled = false;
			GO(MPMenu.Password.ToString());
			passwordRoom = data;
		}
		
	}

	public void PassConnect(){
		if (GetPassword(passwordRoom.name) == Password){
			PhotonNetwork.JoinRoom(passwordRoom.name);
		}else{
			WrongPassword();
		}
	}

	private string GetPassword(string roomName){//Server name format <NICKNAME>'s server<>Parm<>PASSWORD_<PASSWORD>
		string[] separators = new string[]{"<>Parm<>","PASSWORD_"};
		string[] splits = roomName.Split(separators,System.StringSplitOptions.None);
		return splits[1];
	}

	public void WrongPassword(){
		wrongPassword.enabled = true;
	}

	public void BreakConnect(){
		StopCoroutine("connect");
		GO(MPMenu.ServerList.ToString());
	}

	public void PasswordChange(string pass){
		Password = pass;
		wrongPassword.enabled = false;
	}

	/// <summary>
	/// Where must be an MPMenu name or Enum.Parse throws; the matching page is activated and every
	/// other page is deactivated.
	/// </summary>
	public void GO(string Where){
		Menu = (MPMenu)System.Enum.Parse(typeof(MPMenu),Where);
		foreach (MPPage page in Pages){
			if (page.MyMenu == Menu){
				page.All.SetActive(true);
			}else{
				page.All.SetActive(false);
			}
		}
	}

	

}
