/*
 * Resolves a projectile with one raycast instead of tracking its flight. After one physics step
 * the owner casts up to 300 units along the spawn direction and caches the hit collider's
 * components in fields. It then schedules Dead for when the body would arrive at its current
 * speed. Dead spawns an impact effect chosen from the Impact table, applies damage and destroys
 * the bullet, while a miss is destroyed after five seconds. The shared hit field links OneUpdate
 * to Dead and the effect lookups, so all of them use the point and collider found at cast time.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One entry of the effect table, matched by texture name through Textures or by collider tag
/// through Tag. Spawn and Sound are picked at random, and WantBack lets the entry's sound also
/// notify the shooter's Weapons.
/// </summary>
[System.Serializable]
public class Impact
{
    public string Name;
    public string Tag;
    public GameObject[] Spawn;
    public AudioClip[] Sound;
    public Texture[] Textures;
    public bool WantBack;
}
public class Bullet : MonoBehaviour
{
    public Impact[] Impact;
    public Impact Default;
    public float waitAfterDeath = 3f;

    public float DMG = 20f;


    Vector3 direction;
    RaycastHit hit;
    public AudioSource Source;
    int textureIndex;
    int impactIndex;
    bool found;
    GameObject go;
    Texture tex;
    Impact imp;
    public LayerMask Layers;
    public bool NeedSendBack;
    public Weapons AboutHit;
	Vector3 curPos;
    /// <summary>
    /// Hides the inherited transform property, so Start reads direction and position from whichever
    /// Transform is assigned here.
    /// </summary>
    public new Transform transform;

  
    void Start()
    {
		AboutHit = Virtual.Weapons;
        direction = transform.forward;
        
		pos = transform.position;
        // Only the owner, or every copy when offline, resolves the hit, so damage and effects are
        // not applied once per client.
        if ((View.isMine) || (!Virtual.inNetwork))
        {
            StartCoroutine(OneUpdate());
        }
    }

	Vector3 pos;
    IEnumerator OneUpdate()
    {
		yield return new WaitForFixedUpdate();
		
        if (Physics.Raycast(pos, direction, out hit, 300, Layers))
        {
            // Delay to impact, e.g. 150 units at 300 units per second gives 0.5 seconds.
            float hitTime = hit.distance / GetComponent<Rigidbody>().velocity.magnitude;
           
            MH = hit.collider.GetComponent<MainHealth>();
            mr = hit.collider.GetComponent<MeshRenderer>();
			AI = hit.collider.GetComponent<ToAI>();
            DR = hit.collider.GetComponent<DamageRegion>();
            terrain = hit.collider.GetComponent<Terrain>();
            Invoke("Dead", hitTime);
        }
        else
        {
            Invoke("Destroy", 5f);
        }
    }
    void Destroy()
    {
        Virtual.Destroy(gameObject);
    }

    Terrain terrain;
    MeshRenderer mr;
    DamageRegion DR;
    MainHealth MH;
    ToAI AI;

    //Network
    public PhotonView View;
    
    /// <summary>
    /// The effect goes by priority: DamageRegion uses the Blood-tagged entry, then terrain, then
    /// the mesh's main texture name, then the collider tag. Damage then goes to the first of
    /// DamageRegion, MainHealth or ToAI that is present.
    /// </summary>
    void Dead()
    {
        if (DR)
        {
            ToTagName("Blood");
        }
        else if (terrain)
        {
            ToTerrain(hit.point, terrain);
        }
        else if ((mr) && (mr.sharedMaterial.mainTexture))
        {
            ToMesh(mr.sharedMaterial.mainTexture.name);
        }
        else if (hit.collider)
        {
            ToDefault(hit.collider.tag);
        }

        if (DR)
        {
            DR.ApplyDamage(DMG);
        }
        else if (MH)
        {
            if (Virtual.inNetwork)
            {
                MH.View.RPC("ApplyDamage", PhotonTargets.All, DMG, false);
            }
            else
            {
                MH.ApplyDamage(DMG, false);
            }
        }
        else if (AI)
        {
            if (Virtual.inNetwork)
            {
                AI.AI.View.RPC("ApplyDamage", PhotonTargets.All, DMG, false);
            }
            else
            {
                AI.AI.ApplyDamage(DMG, false);
            }
        }
        Virtual.Destroy(gameObject);
    }
    private void ToTerrain(Vector3 pos, Terrain terrain)
    {
        // The Helper on the System-tagged object maps the point and terrain to a name, which is
        // then looked up like a texture name.
        Helper help = GameObject.FindWithTag("System").GetComponent<Helper>();
        GameObject prefab = GetByName(help.GetName(pos, terrain.name));
        if (prefab != null)
        {
            Virtual.Instantiate(prefab, pos, Quaternion.FromToRotation(Vector3.up, hit.normal), Where.OnServer);
        }
    }
    private void ToMesh(string name)
    {
        GameObject prefab = GetByName(name);
        if (prefab)
        {
            Virtual.Instantiate(prefab, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal), Where.OnServer);
        }
    }
    private void ToDefault(string tagName)
    {
        GameObject prefab = GetByName(tagName);
        if (prefab)
        {
            Virtual.Instantiate(prefab, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal), Where.OnServer);
        }
    }
    private void ToTagName(string tagname)
    {
        GameObject prefab = GetByNameTag(tagname);
        if (prefab)
        {
            Virtual.Instantiate(prefab, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal), Where.OnServer);
        }
    }
    /// <summary>
    /// Returns the first entry whose Tag matches, or null when none does, in which case ToTagName
    /// spawns nothing and plays no sound.
    /// </summary>
    private GameObject GetByNameTag(string tagName)
    {
        foreach(Impact impact in Impact)
        {
            if(impact.Tag == tagName)
            {
                return impact.Spawn[Random.Range(0,impact.Spawn.Length)];
            }
        }
        return null;
    }

    /// <summary>
    /// Searches texture names first, then compares each entry's Tag with the hit collider's tag
    /// (not with name), then falls back to Default. An entry listing the texture therefore wins
    /// over one whose Tag matches, and the chosen entry's sound plays as a side effect.
    /// </summary>
    private GameObject GetByName(string name)
    {
        found = false;
        for (int i = 0; i < Impact.Length; i++)
        {
            imp = Impact[i];
            for (int ig = 0; ig < imp.Textures.Length; ig++)
            {
                tex = imp.Textures[ig];
                if (tex.name == name)
                {
                    found = true;
                    go = imp.Spawn[Random.Range(0, imp.Spawn.Length)];
                    if (imp.Sound.Length > 0)
                    {
                        Source.PlayOneShot(imp.Sound[Random.Range(0, imp.Sound.Length)]);
                        // Weapons hears of the hit only when both the bullet and the entry ask for
                        // it and a sound is configured.
                        if ((NeedSendBack)&&(imp.WantBack))
                        {
                            AboutHit.SendMessage("Hited",SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    textureIndex = ig;
                    break;
                }
            }
            if (found)
            {
                impactIndex = i;
                break;
            }
        }
        if (found == false)
        {
            for (int i = 0; i < Impact.Length; i++)
            {
                imp = Impact[i];


                if (imp.Tag == hit.collider.tag)
                {
                    found = true;
                    if (imp.Spawn.Length > 0)
                    {
                        go = imp.Spawn[Random.Range(0, imp.Spawn.Length)];
                    }
                    if (imp.Sound.Length > 0)
                    {
                        Source.PlayOneShot(imp.Sound[Random.Range(0, imp.Sound.Length)]);
                        if ((NeedSendBack) && (imp.WantBack))
                        {
                            AboutHit.SendMessage("Hited", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    impactIndex = i;
                    break;
                }
            }
            if (found == false)
            {
                if (Default.Sound.Length > 0)
                {
                    Source.PlayOneShot(Default.Sound[Random.Range(0, Default.Sound.Length)]);
                }

                // Default must have at least one Spawn entry, since it is indexed without a length
                // check.
                return Default.Spawn[Random.Range(0, Default.Spawn.Length)];
            }
        }
        return go;
    }
}
