/*
 * Serializable data for a soldier's weapon and its animation clips; Soldier_Main reads the ranges,
 * ammo counts, bullet prefab, spawn point, force and sounds, and changes only AmmoIn.
 */
using UnityEngine;

[System.Serializable()]
public class Soldier_Weapon
{
    public string Name;
    public GameObject Prefab;
    public GameObject MainObject;
    public GameObject Bullet;
    public Transform BulletSpawnPos;
    public float MinFireDistance;
    public float MaxFireDistance;
    public AudioClip[] FireSound;
    public AudioClip ReloadSound;
    public int AmmoIn;
    public int AmmoMax;
    public int AmmoOneFire;
    public float Force;
    public Soldier_AnimPack Anim;
}

[System.Serializable()]
public class Soldier_AnimPack
{
    public AnimationClip Fire;
    public AnimationClip Reload;
    public AnimationClip Switch;
}
