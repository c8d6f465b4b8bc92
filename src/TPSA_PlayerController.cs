using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Third person player. Walks and runs from the input, aims, fires, reloads and switches weapons
/// through its weapon controller, swings melee weapons, picks up objects and takes damage until
/// it dies.
/// </summary>
public class TPSA_PlayerController : MonoBehaviour
{
	public TPSA_PlayerCamera PCamera;
	public TPSA_WeaponController PWController;
	public TPSA_PlayerInventory PInventory;
	public TPSA_PlayerKeysController PKeysController;
	public TPSA_AimController AimController;
	public TPSA_IKArmSolver IKArmSolverLeft; // Left hand solver, put on the selected weapon's LeftHandIK

	public float Health = 100f;
	public float MaxHealth = 100f;
	public bool IsDead;

	public float WalkSpeed = 2f;
	public float RunSpeed = 5f;
	public float TurnSpeed = 10f;
	public float CurrentSpeed; // Speed of this frame's movement
	public float TrajectorySpeed = 15f; // Speed across the ground of objects thrown by trajectory weapons
	public float MeleeTime = 0.5f; // How long a melee swing can hit

	public bool CanControll = true; // Input drives the player only while true; the open inventory blocks it
	public bool IsAimed;
	public bool CanPickup; // Set by the pick object the player stands in
	public bool UseMelee; // True while a melee swing can hit
	[HideInInspector]
	public int WeaponId; // Id of the selected weapon, 0 without one

	TPSA_PickObject pickObject;
	float nextShotTime;
	float meleeEndTime;
	List<GameObject> meleeHits = new List<GameObject>();

	void Start ()
	{
		if(PWController == null)
			PWController = GetComponent<TPSA_WeaponController>();

		if(PInventory == null)
			PInventory = GetComponent<TPSA_PlayerInventory>();

		if(PKeysController == null)
			PKeysController = GetComponent<TPSA_PlayerKeysController>();

		if(AimController != null)
		{
			if(AimController.Character == null)
				AimController.Character = transform;

			if(AimController.AimTransform == null && PCamera != null)
				AimController.AimTransform = PCamera.MCamera;
		}
	}

	void Update ()
	{
		// The swing ends after MeleeTime
		if(UseMelee && Time.time >= meleeEndTime)
			UseMelee = false;

		// Dead or blocked: no movement, no aim, no weapon use
		if(IsDead || !CanControll)
		{
			IsAimed = false;
			CurrentSpeed = 0;

			if(AimController != null)
				AimController.IsAiming = false;

			return;
		}

		// Aim while the right mouse button is held
		IsAimed = Input.GetMouseButton(1);

		if(AimController != null)
			AimController.IsAiming = IsAimed;

		Move();
		UseWeapon();

		// Pick up the object the player stands in
		if(CanPickup && pickObject != null && Input.GetKeyDown(KeyCode.E))
			PickUp(pickObject);
	}

	// Walks or runs (left shift) along the camera's view flattened to the ground
	void Move ()
	{
		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");

		Transform view = transform;

		if(PCamera != null && PCamera.MCamera != null)
			view = PCamera.MCamera;

		Vector3 forward = view.forward;
		forward.y = 0;
		forward = forward.normalized;

		Vector3 right = view.right;
		right.y = 0;
		right = right.normalized;

		Vector3 direction = forward * v + right * h;

		if(direction.magnitude > 1f)
			direction = direction.normalized;

		// No running while aiming
		float speed = WalkSpeed;

		if(Input.GetKey(KeyCode.LeftShift) && !IsAimed)
			speed = RunSpeed;

		Vector3 velocity = direction * speed;
		CurrentSpeed = velocity.magnitude;
		transform.position += velocity * Time.deltaTime;

		// Faces the view while aiming, otherwise the way it walks
		Vector3 face = direction;

		if(IsAimed)
			face = forward;

		if(face != Vector3.zero)
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(face), TurnSpeed * Time.deltaTime);
	}

	// Switches weapons with the mouse wheel, fires, reloads (R) and swings melee weapons
	void UseWeapon ()
	{
		if(PWController == null)
			return;

		float wheel = Input.GetAxis("Mouse ScrollWheel");

		if(wheel > 0)
			PWController.SelectNextWeapon();
		else if(wheel < 0)
			PWController.SelectPrevWeapon();

		TPSA_WeaponConfig weapon = PWController.CurrentSelectedWeapon;

		if(weapon == null)
			return;

		// Weapons without bullets are melee weapons: a click starts a swing, aimed or not
		if(weapon.BulletType == TPSA_BulletType.Type.None)
		{
			if(Input.GetMouseButtonDown(0) && !UseMelee)
			{
				UseMelee = true;
				meleeEndTime = Time.time + MeleeTime;
				meleeHits.Clear();
			}

			return;
		}

		// Guns fire while aimed, one shot every ShootTimeout seconds while the button is held
		if(IsAimed && Input.GetMouseButton(0) && Time.time >= nextShotTime)
		{
			nextShotTime = Time.time + weapon.ShootTimeout;
			PWController.WhileShooting();
		}

		// Reload only a weapon that is not full
		if(Input.GetKeyDown(KeyCode.R) && weapon.BulletsLeft < weapon.MaxBullets)
			PWController.WhileReloading();
	}

	// Called by the melee weapon every frame its ray hits something during a swing
	public void HitEnemyWithMelee (GameObject enemy, RaycastHit hit)
	{
		// Each object is hit once per swing
		if(!UseMelee || meleeHits.Contains(enemy))
			return;

		meleeHits.Add(enemy);
		PWController.MeleeAttack(enemy, hit);
	}

	// The pick object the player stands in, null when it leaves it
	public void SetPickObject (TPSA_PickObject pickup)
	{
		pickObject = pickup;
	}

	void PickUp (TPSA_PickObject pickup)
	{
		switch(pickup.Type)
		{
			case TPSA_Object.Type.Key:
				// Known keys go to the inventory too
				TPSA_KeyConfig key = PKeysController.PickupKey(pickup.Quantity, pickup.Id);

				if(key.HasKey)
					PInventory.AddItem(key.KeyName, key.KeyId, TPSA_Object.Type.Key, key.KeyDescription, pickup.Quantity, key.KeyGUI);
				break;

			case TPSA_Object.Type.Weapon:
				// Only weapons the weapon controller knows can be taken
				if(PWController.PickUpWeapon(pickup.Id) != null)
					PInventory.AddWeapon(pickup.Id, pickup.Description, pickup.Texture, pickup.Name);
				break;

			default:
				// Bandages and bullet boxes (whose Id is the weapon's WeaponId) stack in the inventory
				PInventory.AddItem(pickup.Name, pickup.Id, pickup.Type, pickup.Description, pickup.Quantity, pickup.Texture);
				break;
		}

		if(pickup.ShowPickupMessage && TPSA_PlayerGUI.Instance != null)
			TPSA_PlayerGUI.Instance.ShowPickupObject(pickup.Texture, pickup.Name);

		// A destroyed trigger sends no exit, so the pick object is cleared here
		CanPickup = false;
		SetPickObject(null);
		Destroy(pickup.gameObject);
	}

	// Launch velocity for trajectory weapons: the thrown object lands on the point at the centre of
	// the screen (or at ShootRange when nothing is there)
	public Vector3 GetStartingVelocity ()
	{
		TPSA_WeaponConfig weapon = PWController.CurrentSelectedWeapon;
		Vector3 start = weapon.PhysicsFireObjectPosition.position;

		Ray ray = PCamera.CameraObject.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
		RaycastHit hit;
		Vector3 target;

		if(Physics.Raycast(ray, out hit, weapon.ShootRange, PWController.ValidLayers))
			target = hit.point;
		else
			target = ray.GetPoint(weapon.ShootRange);

		Vector3 toTarget = target - start;
		Vector3 ground = new Vector3(toTarget.x, 0, toTarget.z);

		// Flight time at TrajectorySpeed across the ground; the upward part makes up for gravity
		float time = Mathf.Max(ground.magnitude / TrajectorySpeed, 0.1f);

		return toTarget / time - Physics.gravity * (0.5f * time);
	}

	// Sent by zombie attacks, shots and explosions
	public void ReceiveDamage (TPSA_Damage dmg)
	{
		if(IsDead)
			return;

		Health -= dmg.Damage;

		if(Health <= 0)
			Die();
	}

	void Die ()
	{
		Health = 0;
		IsDead = true;
		CanControll = false;
		IsAimed = false;
		UseMelee = false;
		CurrentSpeed = 0;
	}
}
