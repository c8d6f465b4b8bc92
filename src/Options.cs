/*
 * Sets up and edits player settings kept in PlayerPrefs. On a first run, marked by AllWrited being
 * 0, Start writes defaults for name, draw distance, sensitivity and language, generates the player
 * key, sets quality level 2 and fills the UI; later runs only read the saved values into the UI.
 * Both paths copy the name into the network manager's username, and the New handlers save each
 * change as the player makes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour {

	//Name
	public InputField NameField;
	private bool WriteNameStart;
	//Distance
	public Slider DrawDistance;
	public Slider Sensitivity;
	public MainMenu Menu;
	//Quality
	public Image[] QualityButton;
	private int curQuality;
	public Color CurSetting;
	//Network
	private NetworkManager NM;
	
	void Start () {
		NM = Virtual.NetworkManager;
		// GetInt returns 0 for a missing key, so a fresh install takes this branch, and setting
		// AllWrited to 1 at the end makes it run once.
		if (PlayerPrefs.GetInt("AllWrited") == 0){
			//We must init our nosecurity right here;
			NoSecurity.Init();
			//Client must generate key
			PlayerPrefs.SetString("BCP",NoSecurity.GenerateKey());
			//Default name
			PlayerPrefs.SetString("Name","Player"+Random.Range(0,100));
			//Default Distance
			PlayerPrefs.SetFloat("DrawDistance",250.0f);
			//Sensetivity
			PlayerPrefs.SetFloat("Sensitivity",1.0f);
			//Default Lang
			//Lang have a defautl english, but automatically finding out system language;
			PlayerPrefs.SetString("Lang","en");
			//Quality
			QualitySettings.SetQualityLevel(2);
			//Setting up UI things
			DrawDistance.value = 250.0f;
			Sensitivity.value = 1.0f;
			// Reads back the default name just saved, such as Player42, so the field and the
			// network username match it.
			NameField.text = PlayerPrefs.GetString("Name");
			//After it
			PlayerPrefs.SetInt("AllWrited",1);
			//set up
			NM.advancedSettings.username = NameField.text;
		}else{
			NameField.text = PlayerPrefs.GetString("Name");
			DrawDistance.value = PlayerPrefs.GetFloat("DrawDistance");
			Sensitivity.value = PlayerPrefs.GetFloat("Sensitivity");
			NM.advancedSettings.username = NameField.text;
		}
		
	}
	

	void LateUpdate(){
		// Runs only while the options page is open. The button whose index equals the active
		// quality level gets CurSetting and the rest turn white, so button i stands for level i,
		// the same index NewQuality receives.
		if (Menu.curMenu == CurMenu.Options){
			curQuality = QualitySettings.GetQualityLevel();
			
			for (int i=0;i<QualityButton.Length;i++){
				if (i == curQuality){
					QualityButton[i].color = CurSetting;
				}else{
					QualityButton[i].color = Color.white;
				}
			}
		}
	}

	public void NewName(string nick){
		PlayerPrefs.SetString("Name",nick);
		NM.advancedSettings.username = nick;
	}	

	/// <summary>
	/// These handlers only write PlayerPrefs; nothing here applies the new values.
	/// </summary>
	public void NewDistance(float dist){
		PlayerPrefs.SetFloat("DrawDistance",dist);
	}	

	public void NewSensetivity(float sens){
		PlayerPrefs.SetFloat("Sensitivity",sens);
	}
	
	public void NewQuality(int id){
		QualitySettings.SetQualityLevel(id);
	}
}
