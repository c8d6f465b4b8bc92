/*
 * Sends an ApplyDamage message of 10 to anything tagged Player, Enemy or Blood that enters the
 * trigger. The trap stays raised for two seconds after the latest hit. NoUpdate polls once a
 * second, so the switch between TrapUp and TrapIdle can lag by up to a second.
 */
using UnityEngine;

public class TrapDamager : MonoBehaviour {
		
	private float LastCollision;
	public Animation anim;
	void Start(){
		NoUpdate();
	}    
   void NoUpdate(){
        if (LastCollision > Time.time)
            {
            	anim.CrossFade("TrapUp");
            }
            else
            {
            	anim.CrossFade("TrapIdle");
            }
        this.Invoke("NoUpdate",1);
   }
   void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player") || col.CompareTag("Enemy")|| col.CompareTag("Blood"))
        {
            LastCollision = Time.time + 2f;
            col.SendMessage("ApplyDamage", 10f);
        }
    }
}
