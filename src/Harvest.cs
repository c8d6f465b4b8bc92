/*
 * Finds the terrain tree nearest a hit point on a worker thread and, if that tree's prototype may
 * be harvested, removes it from the terrain and spawns the prototype's object in its place.
 * TryWood starts the HarvestWood coroutine, which passes the terrain's tree list, size and
 * position to a FindTheTree and runs its CountTheDist on a new thread. That thread reports back
 * through CallDist, which fills the result fields and raises Counted. The coroutine polls this
 * flag each second, then clears the thread reference and the flag before acting. Offline it calls
 * DeleteTree and SpawnOnS directly; in a room it sends both as buffered RPCs to every client.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
/// <summary>
/// Trees is indexed by the terrain's tree prototype index, so its entries must follow the terrain's
/// prototype order; CanHarvest starts true.
/// </summary>
[System.Serializable]
public class MainTree{
    public string Name;
    public GameObject ObjectToSpawn;
    public bool CanHarvest = true;
}
public class Harvest : MonoBehaviour {

        public bool rotatePlayer = true;
        public float FinderDist = 10;
        public int harvestTreeDistance;
        private Transform myTransform;
        private string lastTerrain;
        public MainTree[] Trees;
        public PhotonView View ; 
        public Thread FindTree;
        /// <summary>
        /// The search result lives in this Harvest's own fields, so each Harvest runs a single search
        /// at a time.
        /// </summary>
        private bool Counted;
        private float Distance;
        private Vector3 treePos;
        private int cnt;
        private int treeIndex;
        private int prototypeIndex;
        private SaveSystem SS;
        private Helper Helper;
        /// <summary>
        /// Created once and reused on every poll, so waiting does not allocate a new object each
        /// second.
        /// </summary>
        private WaitForSeconds wait1 = new WaitForSeconds(1);
        void Start()
        {
            SS = FindObjectOfType <SaveSystem>();
            Helper = FindObjectOfType<Helper>();
            View = GetComponent<PhotonView>();
                // A distance of zero or below falls back to 6.
                if (harvestTreeDistance <= 0)
                {
                    harvestTreeDistance = 6;
                }
                myTransform = transform;
                lastTerrain = null;
        }
        public void TryWood (Vector3 hit,Terrain tr)
        {
            // A new search is refused while one is running or its result is still waiting to be
            // consumed.
            if (!Counted && FindTree == null)
            {       
                        StartCoroutine(HarvestWood(hit,tr));
            }
            
        }

        IEnumerator HarvestWood (Vector3 hitpos,Terrain terrain){
                float timestart = Time.timeSinceLevelLoad;
                // TreeInstance positions are normalized to the terrain, so the finder needs the
                // terrain's size and world position to turn them into world points.
                FindTheTree FTT = new FindTheTree(terrain.terrainData.treeInstances,terrain.terrainData.size,terrain.transform.position,hitpos,CallDist);
                // CountTheDist runs off the main thread and calls CallDist on that thread, where
                // it only writes fields; the coroutine reads them back on the main thread.
                FindTree = new Thread (FTT.CountTheDist );
                FindTree.Priority = System.Threading.ThreadPriority.Highest;
                FindTree.Start();
                // The flag is polled once a second, so a finished search can wait up to a second
                // before its result is used.
                while(Counted == false)
                {
                    yield return wait1;
                }
                // The thread reference is cleared before Counted is reset. TryWood accepts a new
                // search only once both are clear.
                var th = FindTree;
                FindTree = null;
                if (th != null)
                {
                    th.Interrupt();
                }
                Counted = false;
                // A prototype index of -1 means no tree within 5 units of the hit; a tree whose
                // prototype cannot be harvested is left standing.
                if (prototypeIndex == -1)
                {
                    Debug.Log("Out of Range");
                    yield break;
                }
                else if (Trees[prototypeIndex].CanHarvest)
                {
                    if(!Virtual.InNetwork())
                    {
                    DeleteTree(treeIndex,Helper.GetTerrainID(terrain.name));
                    }
                    else
                    {
                        // Every client deletes by index, so all clients must hold the same tree
                        // array in the same order for the same tree to be removed.
                        View.RPC("DeleteTree", PhotonTargets.AllBufferedViaServer, treeIndex,Helper.GetTerrainID(terrain.name));
                    }
                    if(!Virtual.InNetwork())
                    {
                    SpawnOnS(prototypeIndex,treePos);
                    }
                    else
                    {
                        View.RPC("SpawnOnS", PhotonTargets.AllBufferedViaServer, prototypeIndex,treePos);
                    }
                }
        }
        [PunRPC]
        void SpawnOnS(int id, Vector3 pos)
        {
         // Every client receives this RPC, but only the master client, or an offline game, spawns
         // the object, so it appears once.
         if(PhotonNetwork.isMasterClient || !Virtual.InNetwork())
         Virtual.Instantiate(Trees[id].ObjectToSpawn,pos,Quaternion.identity,Where.OnServer);
        }
        [PunRPC]        
        void DeleteTree(int id, int TId)
        {
                // An out-of-range terrain ID or tree index returns without changing anything.
                if (TId < 0 || TId >= System.Linq.Enumerable.Count(Helper.terrains))
                {
                    return;
                }
                ReadyTerrainPack TData = Helper.terrains[TId];
                TreeInstance[] instances = TData.terrain.terrainData.treeInstances;
                if (id < 0 || id >= instances.Length)
                {
                    return;
                }
                SS.DestroyTree(id,TId);
                // Removing an entry shifts every later tree down by one. Deleting index 3 from ten
                // trees leaves nine, and the old index 4 becomes 3.
                var remaining = new System.Collections.Generic.List<TreeInstance>(instances);
                remaining.RemoveAt(id);
                // The collider's data and the terrain's data both receive the trimmed list. The
                // collider is switched off while the terrain's list is replaced and switched back
                // on afterwards.
                TData.collider.terrainData.treeInstances = remaining.ToArray();
                TData.collider.enabled = false;
                TData.terrain.terrainData.treeInstances = remaining.ToArray();
                TData.collider.enabled = true;
        }
        /// <summary>
        /// Matches the distance delegate that FindTheTree calls from the worker thread. Counted is
        /// set last, after all the result fields.
        /// </summary>
        public void CallDist (float dist,Vector3 pos, int id,int idx)
        {
                Distance = dist;
                treePos = pos;
                treeIndex = id;
                prototypeIndex =idx;
                Counted = true;
        }
}
/// <summary>
/// Holds the tree list, terrain size, terrain position and hit point given at construction.
/// CountTheDist works only on these values and reports through the callback.
/// </summary>
[System.Serializable]
public class FindTheTree
{
        private distance CallBack;
        private TreeInstance[] Trees;
        private Vector3 Size;
        private Vector3 TerrainPos;
        private Vector3 hitPos;
        public FindTheTree(TreeInstance[] trees,Vector3 size, Vector3 Terrainpos,Vector3 pos, distance callback)
        {
                CallBack = callback;
                Trees = trees;
                Size = size;
                TerrainPos = Terrainpos;
                hitPos = pos;
        }

        /// <summary>
        /// Scans every tree for the smallest squared horizontal distance to the hit. The strict
        /// comparison keeps the first tree when two are tied.
        /// </summary>
        public void CountTheDist(){
                // Starting at 10,000,000 squared means trees more than about 3162 units away are
                // never chosen. If none is chosen, the index stays 0 and the position stays zero.
                float min = 10000000f;
                Vector3 nearestPos = new Vector3(0,0,0);
                bool Did = false;
                int nearestIndex = 0;
                int prototypeIndex = -1;
                float curDist = 0;
                Vector3 worldPos = new Vector3(0,0,0);
                for(int i = 0; i<Trees.Length; i++)
                {
                    worldPos = Vector3.Scale(Trees[i].position,Size)+TerrainPos;
                        curDist = Distance(worldPos-hitPos);
                        if(curDist < min){
                            nearestIndex =i;
                            min = curDist;
                            nearestPos = worldPos;
                            prototypeIndex = Trees[i].prototypeIndex;
                        }
                        // Did is only set when there is at least one tree; with none the callback
                        // below still reports that no tree is in range.
                        if((i+1) == Trees.Length){
                                Did = true;
                        }
                }
        if(Did == true || Trees.Length == 0){
                min = Mathf.Sqrt(min);
                // Worked: an offset of 3 by 4 gives 25, whose root is 5, so the tree is kept. An
                // offset of 4 by 4 gives 32, whose root is about 5.66, so the prototype becomes
                // -1. With no trees the root of 10,000,000 is about 3162, which is also out of
                // range.
                if(min > 5){
                prototypeIndex = -1;
                }
                CallBack(min,nearestPos,nearestIndex,prototypeIndex);
                }
        }
        /// <summary>
        /// Returns the squared distance in the x-z plane only. Height is ignored, and callers take
        /// the root themselves.
        /// </summary>
        private float Distance(Vector3 v)
        {
            return (v.x*v.x+v.z*v.z);
        }
}
