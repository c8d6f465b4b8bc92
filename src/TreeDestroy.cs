using UnityEngine;
using System.Collections;
[System.Serializable]
public class TDestry{
        public GameObject SpawnObject;
        public Transform[] SpawnPoints;      
}

/// <summary>
/// A falling tree that breaks into spawned pieces once every check trigger has been touched and the
/// wait has passed.
/// </summary>
public class TreeDestroy : MonoBehaviour {
        
        public TDestry[] Points;
        private TreeCheck[]  checks;
        private bool Did;
        public float waitAfter = 3;
        [SerializeField]
        private float WaitTime = 7;
        private PhotonView View;
        public AudioClip[] Audios;
        private float timer;
	// Use this for initialization
	void Start () {
	checks = GetComponentsInChildren<TreeCheck>();
        // Pieces cannot spawn before WaitTime seconds after the tree appears, even if it lands
        // earlier.
        timer = Time.timeSinceLevelLoad+WaitTime;
        GetComponent<AudioSource>().PlayOneShot(Audios[Random.Range(0,Audios.Length)]);
        View = GetComponent<PhotonView>();
            // On other players' copies physics is switched off so only the owner simulates the
            // fall.
            if(Virtual.InNetwork() && !View.isMine)
            {
                GetComponent<Rigidbody>().isKinematic = true;
                GetComponent<Rigidbody>().useGravity = false;
            }
	}
	
	// Update is called once per frame
	void Update () {
	int touched = 0;
        foreach(TreeCheck T in checks)
        {
                if(T.Collised){
                touched++;
                }
        }
        // With no TreeCheck children the count is zero and matches straight away, so only the
        // timer decides. In a room only the owner breaks the tree, so the pieces spawn once.
        if(touched == checks.Length && !Did && (!Virtual.InNetwork() || View.isMine))
        {
        if (timer < Time.timeSinceLevelLoad)
        {

            // Set before starting the coroutine so it runs only once.
            Did = true;
            StartCoroutine("Dead");
        }
        }
	}

        IEnumerator Dead ()
        {
                yield return new WaitForSeconds(waitAfter);
                foreach(TDestry It in Points)
                {
                        foreach(Transform pos in It.SpawnPoints)
                        {
                                Virtual.Instantiate(It.SpawnObject,pos.position,pos.rotation,Where.OnServer);
                        }
                        }
                Virtual.Destroy(gameObject);
        }
}
