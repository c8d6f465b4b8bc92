/*
 * After a random delay of up to one second, turns on one random Animator bool from Walk0 to Walk3.
 */
using UnityEngine;

public class CinemaAnimator : MonoBehaviour
{
	public Animator anim;
	private void Start()
	{
		anim = GetComponent<Animator>();
		Invoke("S", Random.Range(0f, 1f));
	}

	private void S()
	{
		int walk = Random.Range(0, 4);
		anim.SetBool("Walk" + walk, true);
	}
}
