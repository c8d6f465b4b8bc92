/*
 * Force application modes with two values: Bullet and Grenade.
 */
using UnityEngine;

public enum AddForceMode
{
	Bullet,
	Grenade
}
