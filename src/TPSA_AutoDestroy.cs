/*
 * Counts time down each frame and, once it drops below zero, destroys this object. If
 * ObjectToDestroy is set, a copy of it is spawned at this position and rotation first; otherwise
 * every child object is destroyed too.
 */
using UnityEngine;

public class TPSA_AutoDestroy : MonoBehaviour
{
	public float time = 0f;
	public Transform ObjectToDestroy;
	private bool detachChildren = false;
	private bool destroyChildren = true;
	
	void Update ()
	{
		time -= Time.deltaTime;	
		
		if (time < 0.0 && ObjectToDestroy != null)
        {
			if (detachChildren)
			{
				transform.DetachChildren ();
			}
			
			GameObject.Instantiate (ObjectToDestroy, transform.position, transform.rotation);
			Destroy (gameObject);
		}
		
		if (time < 0.0 && ObjectToDestroy == null)
        {
			if (detachChildren)
			{
				transform.DetachChildren ();
			}
            if (destroyChildren)
            {
                // GetComponentsInChildren includes this object's own Transform, so the loop also
                // destroys the root.
                Component[] childList = this.gameObject.GetComponentsInChildren(typeof(Transform));
                foreach (Component child in childList)
                {
                    Transform childTransform = (Transform)child;
                    GameObject.Destroy(childTransform.gameObject);
                }
            }
			Destroy (gameObject);
		}
	}
}
