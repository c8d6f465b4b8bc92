/*
 * Swaps the displayed weapon and its animator state. UpdateWeapon starts updateWeapon, which
 * lowers and hides the previous weapon, resolves the requested name, then shows and raises the new
 * one. For Weapon and Pistol types it waits on the Animation coroutine, which slides target
 * between Up and Down and sets EndAnim. Both coroutines share EndAnim and leng, so overlapping
 * switches interfere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuWeapons : MonoBehaviour
{
	public WeaponInList[] weapons;
	public Animator anim;
	WeaponInList LastWeapon;
	public AnimPack animPack;

	public SimpleAimingSystem Aiming;

	public Transform target;

	bool UpdateNaw;
	bool EndAnim;

	float moveSpeed;
	float end;

	Vector3 goal;
	float leng;

	public InputInterface[] Interfaces;
	public Mobile mobile;

	float timeSinceLevelLoad;

	public Vector3 Up = new Vector3(0, 0, 20);
	public Vector3 Down = new Vector3(0, -50, 20);

	Item SetItem = new Item();

	public Animation UpDown;
	bool InNetwork;

	IEnumerator Animation(string direction, AnimationClip clip)
	{
		// leng counts down by deltaTime times 5, so the movement lasts about a fifth of the clip:
		// a 1 s clip takes about 0.2 s.
		leng = clip.length;

		if (direction == "Down")
		{
			moveSpeed = -50f / clip.length;
			goal = Down;
		}
		if (direction == "Up")
		{
			moveSpeed = 50f / clip.length;
			goal = Up;
			// Raising starts from the lowered pose, so the weapon always rises from Down.
			target.localPosition = Down;
		}

		end = Time.timeSinceLevelLoad + clip.length;

		while (leng > 0f)
		{
			// Each frame covers a fixed share (deltaTime*5) of the remaining distance, so the
			// motion eases out as it nears goal.
			target.localPosition = Vector3.Lerp(target.localPosition, goal, Time.deltaTime * 5f);
			leng -= Time.deltaTime * 5f;
			yield return new WaitForEndOfFrame();
		}

		// Signals updateWeapon, which polls this flag every frame.
		EndAnim = true;
	}

	public void UpdateWeapon(string name)
	{
		StartCoroutine(updateWeapon(name));
	}

	[PunRPC]
	IEnumerator updateWeapon(string name)
	{
		// UpdateNaw stays true for the whole switch. EndAnim is cleared so that a true value left
		// by an earlier move cannot end the wait early.
		UpdateNaw = true;
		EndAnim = false;

		if (LastWeapon != null)
		{
			UpDown.Play("Down");

			// Sword and PickAxe reuse the Axe animator bool.
			switch (LastWeapon.Type)
			{
				case WeaponType.Axe:
					{
						anim.SetBool("Axe", false);
						anim.SetLayerWeight(2, 0f);
						break;
					}

				case WeaponType.Grenade:
					{
						anim.SetBool("Grenade", false);
						anim.SetLayerWeight(2, 0f);
						break;
					}

				case WeaponType.Sword:
					{
						anim.SetBool("Axe", false);
						anim.SetLayerWeight(2, 0f);
						break;
					}

				case WeaponType.PickAxe:
					{
						anim.SetBool("Axe", false);
						anim.SetLayerWeight(2, 0f);
						break;
					}
				case WeaponType.Spear:
					{
						anim.SetBool("Spear", false);
						anim.SetLayerWeight(2, 0f);
						break;
					}
				case WeaponType.Hands:
					{
						anim.SetLayerWeight(1, 0f);
						anim.SetLayerWeight(2, 0f);
						break;
					}

				case WeaponType.Weapon:
					{
						anim.SetBool("Weapon", false);
						StartCoroutine(Animation("Down", animPack.DownWeapon));

						// Layer weights drop only after the lowering move has finished, so the
						// lowered pose plays on the weapon layers.
						while (!EndAnim)
						{
							yield return new WaitForEndOfFrame();
						}

						anim.SetLayerWeight(1, 0f);
						anim.SetLayerWeight(2, 0f);

						Aiming.Updating = false;
						break;
					}

				case WeaponType.Pistol:
					{
						anim.SetBool("Pistol", false);
						StartCoroutine(Animation("Down", animPack.DownPistol));

						while (!EndAnim)
						{
							yield return new WaitForEndOfFrame();
						}

						anim.SetLayerWeight(1, 0f);
						anim.SetLayerWeight(2, 0f);
						Aiming.Updating = false;
						break;
					}
			}

			LastWeapon.AllThird.SetActive(false);
			LastWeapon.AllFirst.SetActive(false);
		}

		// Both layers are reset on every path, including Hands and types the switch does not list.
		anim.SetLayerWeight(1, 0f);
		anim.SetLayerWeight(2, 0f);

		// An empty name, or one with no entry in weapons, falls back to the Hands entry.
		if (name == string.Empty)
		{
			name = "Hands";
		}

		bool find = false;

		foreach (var weapon in weapons)
		{
			if (weapon.Name == name)
			{
				find = true;
				break;
			}
		}

		if (!find)
		{
			name = "Hands";
		}

		foreach (var weapon in weapons)
		{
			if (weapon.Name == name)
			{
				weapon.AllThird.SetActive(true);
				weapon.AllFirst.SetActive(true);
				LastWeapon = weapon;
				find = true;
				break;
			}
		}

		// Cleared again, because the lowering wait may have left it true.
		EndAnim = false;
		UpDown.Play("Up");

		switch (LastWeapon.Type)
		{
			case WeaponType.Axe:
				{
					anim.SetBool("Axe", true);
					anim.SetLayerWeight(2, 1f);
					break;
				}

			case WeaponType.Grenade:
				{
					anim.SetBool("Grenade", true);
					anim.SetLayerWeight(2, 1f);
					break;
				}

			case WeaponType.Sword:
				{
					anim.SetBool("Axe", true);
					anim.SetLayerWeight(2, 1f);
					break;
				}
			case WeaponType.Spear:
				{
					anim.SetBool("Spear", true);
					anim.SetLayerWeight(2, 1f);
					break;
				}

			case WeaponType.PickAxe:
				{
					anim.SetBool("Axe", true);
					anim.SetLayerWeight(2, 1f);
					break;
				}
			case WeaponType.Hands:
				{
					break;
				}

			case WeaponType.Weapon:
				{
					anim.SetLayerWeight(1, 1f);
					anim.SetLayerWeight(2, 1f);

					// Layers are raised first so the raise plays with them active; the Weapon bool
					// is set only after the move ends.
					StartCoroutine(Animation("Up", animPack.UpWeapon));
					Aiming.Updating = true;

					while (!EndAnim)
					{
						yield return new WaitForEndOfFrame();
					}


					anim.SetBool("Weapon", true);
					break;
				}

			case WeaponType.Pistol:
				{
					anim.SetLayerWeight(1, 1f);
					anim.SetLayerWeight(2, 1f);

					StartCoroutine(Animation("Up", animPack.UpPistol));

					Aiming.Updating = false;

					while (!EndAnim)
					{
						yield return new WaitForEndOfFrame();
					}

					anim.SetBool("Pistol", true);
					break;
				}
		}

		UpdateNaw = false;
	}
}
