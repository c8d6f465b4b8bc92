/*
 * Sets Collised on the first trigger entry by any collider; nothing here clears it.
 */
using UnityEngine;

public class TreeCheck : MonoBehaviour {

        public bool Collised;


        void OnTriggerEnter()
        {
                Collised = true;

        }


}
