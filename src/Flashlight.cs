/*
 * Under mobile input, turns on the light that matches the current first- or third-person view;
 * under any other input, turns both lights off.
 */
using UnityEngine;

public class Flashlight : MonoBehaviour {
	public Switcher Switcher;
	public Mobile Mobile;
	public Light First;
	public Light Third;

	// Update is called once per frame
	void Update () 
	{
		if (Mobile.InputNaw == InputType.Mobile) 
		{
			if (Switcher.See == SeePack.First) 
			{
				First.enabled = true;
				Third.enabled = false;
			}
			else 
			{
				First.enabled = false;
				Third.enabled = true;
			}
		}
		else 
		{
			First.enabled = false;
			Third.enabled = false;
		}
	}
}
