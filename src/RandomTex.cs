/*
 * Picks one random index on start and textures both renderers from that same index, so they match;
 * AIMain reuses the index.
 */
using UnityEngine;

public class RandomTex : MonoBehaviour
{
    public Texture[] Texture1, Texture2;
    public Renderer Render1,Render2;
    public int RandomT;
 
    // Use this for initialization
    void Start ()
    {
        RandomT = Random.Range(0, Texture1.Length);
        Render1.material.mainTexture = Texture1[RandomT];
        if (Render2 != null)
        Render2.material.mainTexture = Texture2[RandomT];
    }
}
