/*
 * Spawns a prefab named by RPC at this object's pose and then removes the spawner. On the master
 * client, Spawn looks the name up in ObjectsBase; a prefab whose NoBuffered flag is false is
 * created with PhotonNetwork.Instantiate in group 4. Otherwise its index goes to every client
 * through SpawnOnAll, which creates a local, unnetworked copy. Spawn2 does the same with a parent
 * id passed on to SpawnOnAll2, and non-master clients only destroy their own copy.
 */
using UnityEngine;

public class SpawnThe : MonoBehaviour {
    public GameObject[] ObjectsBase;
    void Update()
    {
        // While Start is false each frame queues another Death, so the first one removes the
        // spawner about 5 s after updates begin unless an RPC removes it sooner.
        if (!Start)
        {
            Invoke("Death", 5f);
        }
    }

    void Death()
    {
        Destroy(gameObject);
    }
    [PunRPC]
    void Spawn(string Name)
    {
        if(PhotonNetwork.isMasterClient)
        {
            GameObject prefab = null;
            int id = 0;
            // id tracks the loop index and is used only when prefab was found, so a missing name
            // never reaches NoBuffered.
            for(int i=0; i<ObjectsBase.Length; i++)
            {
                GameObject go = ObjectsBase[i];
                id = i;
                if(go.name==Name)
                {
                    prefab=go;
                    break;
                }
            }
            if (prefab != null)
            {
                if(!NoBuffered[id])
                {
                    PhotonNetwork.Instantiate(prefab.name, transform.position, transform.rotation, 4);
                }
                else
                {
                    GetComponent<PhotonView>().RPC("SpawnOnAll", PhotonTargets.All, id);
                }
            }
            else
            {
                Debug.LogError("Не был найден в списке "+Name);
            }
            // The spawner is removed after the attempt whether or not the name was found.
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    [PunRPC]
    void Spawn2(string Name, int parent)
    {
        if (PhotonNetwork.isMasterClient)
        {
            GameObject prefab = null;
            int id = 0;
            for (int i = 0; i < ObjectsBase.Length; i++)
            {
                GameObject go = ObjectsBase[i];
                id = i;
                if (go.name == Name)
                {
                    prefab = go;
                    break;
                }
            }
            if (prefab != null)
            {
                if (!NoBuffered[id])
                {
                    PhotonNetwork.Instantiate(prefab.name, transform.position, transform.rotation, 4);
                }
                else
                {
                    GetComponent<PhotonView>().RPC("SpawnOnAll2", PhotonTargets.All, id, parent);
                }
                PhotonNetwork.Destroy(gameObject);
            }
            else
            {
                Debug.Log("Не был найден в списке " + Name);
                PhotonNetwork.Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    [PunRPC]
    void SpawnOnAll(int id)
    {
        // Indexes outside ObjectsBase are ignored, so a bad id from the network spawns nothing.
        if (id < 0 || id >= ObjectsBase.Length)
        {
            return;
        }
        Instantiate(ObjectsBase[id], transform.position, transform.rotation);
    }

    [PunRPC]
    void SpawnOnAll2(int id, int parent)
    {
        if (id < 0 || id >= ObjectsBase.Length)
        {
            return;
        }
        Instantiate(ObjectsBase[id], transform.position, transform.rotation);
        Debug.Log("Error spawn");
    }

    /// <summary>
    /// Indexed in parallel with ObjectsBase; true means each client builds its own copy instead of
    /// one networked instance.
    /// </summary>
    public bool[] NoBuffered;
    bool Start = false;
}
