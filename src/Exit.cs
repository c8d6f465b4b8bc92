using UnityEngine;

public class Exit : MonoBehaviour
{
	void DoEdit()
	{
		Application.Quit();
	}
}
