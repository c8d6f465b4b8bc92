/*
 * Asks the platform social service to authenticate the local user on the first frame, logs the
 * result in the callback, and destroys its own object on the next frame.
 */
using UnityEngine; 

public class StartUpdate : MonoBehaviour
{
	bool Started ;

	static System.Action<bool> onAuthenticated = (bool success) =>
	{
		if (success) { 
			Debug.Log("You've successfully logged in"); 
		} else { 
			Debug.Log("Login failed for some reason");	
		}
	};

	void Update () {
		 // authenticate user:
		if( !Started)
		{
			// authenticate user:
			Social.localUser.Authenticate(onAuthenticated);
			Started = true;
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
