/*
 * While a Player-tagged collider stays in this trigger, HearSteps is set and its transform and
 * current position are recorded; leaving clears only the flag.
 */
using UnityEngine;

public class TPSA_AI_Ears : MonoBehaviour
{
	public bool HearSteps;
	public Vector3 SoundSourcePosition;
	public Transform SoundSource;
	public bool Active = true;

	private void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player")
		{
			HearSteps = true;
			SoundSource = other.transform;
			SoundSourcePosition = SoundSource.position;
		}
	}

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            HearSteps = false;
        }
    }
}
