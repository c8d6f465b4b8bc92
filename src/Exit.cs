/*
 * DoEdit closes the application; Unity ignores Application.Quit inside the editor.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
	public void DoEdit()
	{
		Application.Quit();
	}
}
