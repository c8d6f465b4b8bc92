/*
 * Inspector record for one main-menu page: MainMenu.Update activates Main only while curMenu
 * equals Menu and writes pageName plus a colon into PageName.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MenuPage{
	public string pageName;

	public CurMenu Menu;
	public GameObject Main;
	public Text PageName;

	public bool NeedGoogleCheck;

	public Image MainImage;
	public Text MainText;

	public Transform CameraPosition;
}
