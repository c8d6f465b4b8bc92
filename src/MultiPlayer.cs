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

	private RoomInfo dConnect;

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
		PasswordField.SetActive(UsePassword.isOn);
	}

	public void Connect(RoomInfo data){
		GO (MPMenu.TryConnect.ToString());
		StartCoroutine("connect", data);
	}

	private IEnumerator connect(RoomInfo data){
		Debug.Log("Password protected room: " + data.name.Contains("PASSWORD_"));
		if (!data.name.Contains("PASSWORD_")){
			float tryTime = Time.timeSinceLevelLoad+(30); 
			string dots = string.Empty;
			int it = 0;
			while (tryTime > Time.timeSinceLevelLoad){
				if (!Virtual.InNetwork()){
					dots += ".";
					it++;
					TryConnect.text = TTryConnect.LastText+" "+it+dots;
					PhotonNetwork.JoinRoom(data.name);
					

					yield return new WaitForSeconds(5);
				}else{
					yield break;
				}
			}
			BreakConnect();
		}else{
			wrongPassword.enabled = false;
			GO(MPMenu.Password.ToString());
			dConnect = data;
		}
		
	}

	public void PassConnect(){
		if (GetPassword(dConnect.name) == Password){
			PhotonNetwork.JoinRoom(dConnect.name);
		}else{
			WrongPassword();
		}
	}

	private string GetPassword(string n){//Server name format <NICKNAME>'s server<>Parm<>PASSWORD_<PASSWORD>
		string[] spl = new string[]{"<>Parm<>","PASSWORD_"};
		string[] splits = n.Split(spl,System.StringSplitOptions.None);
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
