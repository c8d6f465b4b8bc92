/*
 * Forwards an enter request to ResendHere as an Enter message.
 */
using UnityEngine;

public class VResender : MonoBehaviour 
{
    public GameObject ResendHere;
    public VInfo Info;
	public void TryEnter()
    {
        ResendHere.SendMessage("Enter");
    }
}
