using UnityEngine;

/// <summary>
/// Keeps the selected weapon, its ammo and its bullet box count in step with the inventory, fires
/// it, and draws the crosshair or scope while aiming.
/// </summary>
[System.Serializable]
public class TPSA_WeaponController : MonoBehaviour
{
	public TPSA_PlayerController PController;
	public TPSA_WeaponConfig[] Weapons; // Weapons array containing all weapons
	public Transform WeaponRoot; // Containt the weapom position
	/// <summary>
	/// Updated only while aiming with a weapon that has a muzzle point; otherwise it keeps its last
	/// value.
	/// </summary>
	public bool ReachMinimumDistance = false; // Check how close we are from the target
	public float DistanceToTarget = 800f;
	public float MinimumDistanceToAim = 3.2f;
	
	/// <summary>
	/// HideInInspector applies only to the next field.
	/// </summary>
	[HideInInspector]
	public TPSA_WeaponConfig CurrentSelectedWeapon; // Store the current weapon
	
	public LayerMask ValidLayers;
	public bool ActivateScope = false;
	public bool DrawCrosshair = true; // Does it draw the crosshair ?
	
	public Texture Crosshair; // Crosshair image
	public Texture ScopeTexture;
	
	/// <summary>
	/// HideInInspector applies only to crosshairAnimSpeed, the SmoothDamp velocity.
	/// </summary>
	[HideInInspector]
	public float crosshairAnimSpeed;
	public float crosshairCurretSize;
	public float crosshairMaxSize = 120;
	public float crosshairMinSize = 80;
	public float CrosshairSmoothTime = 0.04f; // The higher the value, the slower the size of the crosshair changes
	
	GameObject go;
	float lastTimePlayedFX;
	float lastTimePlayedHit;
	RaycastHit currentRaycastHit;
	
	float fieldOfViewOriginal;
	TPSA_InventoryItem inventoryItem;
	
	GameObject physicsObjects; // Store it to check if the object is active

	// Use this for initialization
	void Start ()
	{	
		// Get the camera default fieldofview value
		if(PController.PCamera != null)
			fieldOfViewOriginal = PController.PCamera.MCamera.GetComponent<Camera>().fieldOfView;
		
		// No weapon is active or selected at start, and WeaponId is reset to 0.
		DeactivateAllWeapons();
	}
	
	void LateUpdate()
	{
		// Player doesn't exit
		if(PController == null)
			return;
		
		// Runs in LateUpdate so the ray uses the camera after this frame's movement, always with
		// an 800 unit range.
		CalculateDistance(800f);
	}
	
	void Update()
	{	
		// Player is aiming
		if(PController.IsAimed)
		{
			// While aiming, the crosshair shrinks to its minimum size
			DrawCrosshair = true;
			// The crosshair shrinks toward its minimum while aiming and grows toward its maximum
			// while shooting; CrosshairSmoothTime is roughly the time to get there.
			crosshairCurretSize = Mathf.SmoothDamp(crosshairCurretSize, crosshairMinSize, ref crosshairAnimSpeed, CrosshairSmoothTime);
			
			// Camera FOV if the user is in AIM mode and the weapon uses scope
			if(CurrentSelectedWeapon != null && CurrentSelectedWeapon.UseScope && ActivateScope)
			{
				// A field of view of 8 degrees gives the scope zoom; it is only written when
				// different to avoid redundant camera changes.
				if(PController.PCamera.CameraObject.fieldOfView != 8)
					PController.PCamera.CameraObject.fieldOfView = 8;
			}
			else
			{
				if(PController.PCamera.CameraObject.fieldOfView != fieldOfViewOriginal)
					PController.PCamera.CameraObject.fieldOfView = fieldOfViewOriginal;
			}
		}
		// Player isn't aiming
		else
		{
			// Leaving aim always turns the scope off, so it must be re-enabled on the next aim.
			ActivateScope = false;
			
			// If the FOV is diferent from the original, return to the normal
			if(PController.PCamera != null)
			if(PController.PCamera.CameraObject.fieldOfView != fieldOfViewOriginal)
				PController.PCamera.CameraObject.fieldOfView = fieldOfViewOriginal;
			
			DrawCrosshair = false;
		}
		
		// Update the bullet box count of the current weapon from the inventory
		if(CurrentSelectedWeapon != null)
		{
			// The bullet box is looked up only when the cached item belongs to another weapon or is
			// used up, which relies on the box Id matching the WeaponId.
			if(inventoryItem == null || inventoryItem.Id != CurrentSelectedWeapon.WeaponId || inventoryItem.Empty)
				inventoryItem = PController.PInventory.GetInventoryItemByType(TPSA_Object.Type.BulletBox, CurrentSelectedWeapon.WeaponId);
		
			// BulletBoxCount mirrors the inventory every frame and falls to 0 when no box is
			// found.
			if(inventoryItem != null)
				CurrentSelectedWeapon.BulletBoxCount = inventoryItem.Qtd;
			else
				CurrentSelectedWeapon.BulletBoxCount = 0;
		}
	}
	
	void FixedUpdate()
	{
		// Every physics step pushes the last fired object again while it stays active, adding
		// Power plus 1 to 49 (the int range excludes 50); with Power 100 that is 101 to 149 per
		// step.
		if(physicsObjects != null && physicsObjects.activeSelf)
		{
			TPSA_PhysicsFireObject pfo = physicsObjects.GetComponent<TPSA_PhysicsFireObject>();
			
			if(pfo == null || CurrentSelectedWeapon == null)
				return;
			
			// Apply force to the object
			if(pfo != null && CurrentSelectedWeapon.PhysicsFireObjectPosition != null)
				pfo.SelfRigidBody.AddForce(CurrentSelectedWeapon.PhysicsFireObjectPosition.forward * (CurrentSelectedWeapon.Power + Random.Range(1, 50)));
		}
	}
	
	void OnGUI()
	{	
		if(Crosshair == null || !DrawCrosshair)
			return;
		
		Color oldColor = GUI.color;
		GUI.depth = 0;
		
		// Nothing is drawn in the first frame or while the game is paused.
		if(Time.time != 0)
		if(Time.timeScale != 0)
		if(DrawCrosshair)
		{
			if(ActivateScope == false)
			{
				Texture _currentCrosshair = Crosshair;
				
				// Use the weapon crosshair if it has one
				if(CurrentSelectedWeapon != null && CurrentSelectedWeapon.Crosshair != null)
					_currentCrosshair = CurrentSelectedWeapon.Crosshair;
				
				// The plain crosshair is drawn at half opacity.
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
				// Centred on screen: on 1920x1080 with size 80 the rect starts at 920, 500.
				GUI.DrawTexture( new Rect(Screen.width/2 - (crosshairCurretSize * 0.5f), Screen.height/2 - (crosshairCurretSize * 0.5f), crosshairCurretSize, crosshairCurretSize), _currentCrosshair, ScaleMode.ScaleToFit, true, 0);
			}
			
			// Restored before the scope so the scope is drawn at full opacity.
			GUI.color = oldColor;
			
			// If the scope is activated, use the scope instead of the simple crosshair
			if(ActivateScope && ScopeTexture != null && CurrentSelectedWeapon != null)
			{
				if(CurrentSelectedWeapon.UseScope)
				{
					Texture _currentCrosshair = ScopeTexture;
					
					// Use the weapon scope if it has one
					if(CurrentSelectedWeapon != null && CurrentSelectedWeapon.Scope != null)
						_currentCrosshair = CurrentSelectedWeapon.Scope;
				
					// The scope covers the whole screen, cropped to keep its aspect ratio.
					GUI.DrawTexture( new Rect(0,0, Screen.width, Screen.height), _currentCrosshair, ScaleMode.ScaleAndCrop, true, 1);
				}
			}
		}
	}
	
	// Select the next weapon
	public void SelectNextWeapon()
	{
		if(HasAnyWeapon())
			WeaponsForward();
		else
			DeactivateAllWeapons();
	}
	
	// Select the previous weapon
	public void SelectPrevWeapon()
	{
		if(HasAnyWeapon())
			WeaponsBackward();
		else
			DeactivateAllWeapons();
	}
	
	// Select the next weapon using forward (0 1 2 3)
	void WeaponsForward()
	{
		if(HasWeaponSelected())
		{
			int weaponCount 	= Weapons.Length;
			int currentWeapon 	= GetCurrentWeaponIndex();
			// Stepping past the last slot deselects everything, so forward cycling passes through
			// an unarmed state before starting over.
			int newWeaponSelect = currentWeapon + 1;
			
			DeactivateSelectedWeapon(); // Deactivate the current selected weapon

			// Current weapon is bigger than the weaponCount - 1, Deactivate all weapons
			if(newWeaponSelect > weaponCount - 1)
			{
				DeactivateAllWeapons();
				return;
			}
			
			bool haveAnotherWeapon = false;
			
			// Check if the player has any more weapon before we reach the weapons array limit
			for(int i = newWeaponSelect; i < weaponCount; i++)
				if(Weapons[i].HasWeapon)
				{
					haveAnotherWeapon = true;
					
					// Activate the weapon
					SelectWeaponByIndex(i);
					return;
				}
			
			if(!haveAnotherWeapon)
			{
				// Unselect You current weapon
				DeactivateAllWeapons();
			}
		}
		else
		{
			// With nothing selected, cycling starts at slot 0 and selects nothing when slot 0 is
			// not owned.
			SelectWeaponByIndex(0);
		}
	}
	
	// Select the previous weapon using backward (3 2 1 0)
	void WeaponsBackward()
	{
		if(HasWeaponSelected())
		{
			int currentWeapon 	= GetCurrentWeaponIndex();
			int newWeaponSelect = currentWeapon - 1;
			
			DeactivateSelectedWeapon(); // Deactivate the current selected weapon
			
			// If we selected a valid weapon
			if(newWeaponSelect >= 0)
			{
				bool haveAnotherWeapon = false;
				
				// Check if the player has any more weapon before we reach the weapons array limit
				for(int i = newWeaponSelect; i >= 0; i--)
				if(Weapons[i].HasWeapon)
				{
					haveAnotherWeapon = true;
					SelectWeaponByIndex(i);
					return;
				}
				
				// We don't have another weapon
				if(!haveAnotherWeapon)
				{
					// Unselect You current weapon
					DeactivateAllWeapons();
				}
			}
			// Invalid weapon, deactivate all weapons
			else
			{
				DeactivateAllWeapons();
			}
		}
		else
		{
			// Backward cycling starts from the last slot; nothing is selected when that slot is
			// not owned.
			SelectWeaponByIndex(Weapons.Length - 1);
		}
	}
	
	// Select the weapon at the given index of the Weapons array
	public void SelectWeaponByIndex(int weaponIndex)
	{
		if(HowManyWeaponsPlayerHas() == 0)
			return;
		
		if(Weapons[weaponIndex] != null)
		if(Weapons[weaponIndex].HasWeapon)
		{
			SelectWeapon(Weapons[weaponIndex].WeaponId);
		}
	}
	
	// Select the weapon with weaponId
	public void SelectWeapon(int weaponId)
	{
		if(HowManyWeaponsPlayerHas() == 0)
			return;
		
		// Clearing first means CurrentSelectedWeapon stays null and WeaponId stays 0 when no
		// weapon has this id.
		DeactivateAllWeapons();
		
		int weaponCount = Weapons.Length;
		
		for(int i = 0; i < weaponCount; i++)
		{
			// Is this the weapon we want to activate ?
			if(Weapons[i].WeaponId == weaponId)
			{
				Weapons[i].IsSelected = true;
				CurrentSelectedWeapon = Weapons[i];
				PController.WeaponId = Weapons[i].WeaponId;
				
				PController.IKArmSolverLeft.Target = Weapons[i].LeftHandIK;
				
				// Weapon Rotation to fix the rotation when using aim
				PController.AimController.RightHandRotationAdjust = Weapons[i].RightHandRotationAdjust;
				
				ActivateSelectedWeapon(); // Activate Weapon
			}
			else
			{
				Weapons[i].IsSelected = false;
			}
		}
	}
	
	// Return the weapon by ID
	public TPSA_WeaponConfig GetWeaponById(int id)
	{
		int weaponCount = Weapons.Length;
		
		for(int i = 0; i < weaponCount; i++)
			if(Weapons[i].WeaponId == id)
				return Weapons[i];
		
		return null;
	}
	
	// Return the current weapon index
	public int GetCurrentWeaponIndex()
	{
		int weaponCount = Weapons.Length; // How many weapons ?
		int weaponId 	= 0;
	
		// Returns 0 both for slot 0 and when nothing is selected.
		for(int i = 0; i < weaponCount; i++)
			if(Weapons[i].HasWeapon && Weapons[i].IsSelected)
				weaponId = i;
	
		return weaponId;
	}
	
	// Player has any weapon ?
	public bool HasAnyWeapon()
	{
		bool _hasAnyWeapon = false;
		
		if(HowManyWeaponsPlayerHas() > 0)
			_hasAnyWeapon = true;

		return _hasAnyWeapon;
	}

	// Check if the player has the weaponId
	public bool HasWeaponId(int id)
	{
		foreach(TPSA_WeaponConfig wc in Weapons)
		{
			if(wc.WeaponId == id && wc.HasWeapon)
				return true;
		}
		
		return false;
	}

	public bool HasWeaponIdAndNeedsToReload(int id)
	{
		foreach(TPSA_WeaponConfig wc in Weapons)
		{
			if(wc.WeaponId == id && wc.HasWeapon && wc.BulletsLeft < wc.MaxBullets)
				return true;
		}
		
		return false;
	}
	
	// Calculate the weapons bought by the player
	public int HowManyWeaponsPlayerHas()
	{
		int qtd 					= 0;
		int weaponCount 	= Weapons.Length;

		if(weaponCount > 0)
		for(int i = 0; i < weaponCount; i++)
		if(Weapons[i].HasWeapon)
			qtd ++;
		
		return qtd;
	}
	
	// Activates the selected weapon
	public void ActivateSelectedWeapon()
	{	
		// Check if the current selected weapon exists, have the weapon in your inventory and its selected
		if(CurrentSelectedWeapon != null && CurrentSelectedWeapon.IsSelected && !CurrentSelectedWeapon.WeaponGM.activeSelf)
			CurrentSelectedWeapon.WeaponGM.SetActive(true); // Activate it
	}
	
	// Deactivates the current selected weapon
	public void DeactivateSelectedWeapon()
	{
		if(CurrentSelectedWeapon != null && CurrentSelectedWeapon.IsSelected && CurrentSelectedWeapon.WeaponGM.activeSelf)
			CurrentSelectedWeapon.WeaponGM.SetActive(false);
	}
	
	public void DeactivateAllWeapons()
	{
		int weaponCount = Weapons.Length;
		
		for(int i = 0; i < weaponCount; i++)
		{
			if(Weapons[i] == null) continue;
			if(Weapons[i].Weapon == null) continue;
			
			Weapons[i].IsSelected = false;
			Weapons[i].Weapon.gameObject.SetActive(false);
		}
		
		CurrentSelectedWeapon = null;
		// WeaponId 0 tells the player controller that no weapon is held.
		PController.WeaponId = 0;
	}
	
	// Returns true if the player has a weapon selected
	public bool HasWeaponSelected()
	{
		if(CurrentSelectedWeapon != null && CurrentSelectedWeapon.IsSelected)
			return true;
		
		return false;
	}
	
	void createMuzzleFlash()
	{	
		// Muzzle Flash doesn't exists
		if(CurrentSelectedWeapon.MuzzleFlashPosition == null || CurrentSelectedWeapon.MuzzleFlash == null)
			return;
		
		// The roll accumulates on the muzzle point itself, so each flash starts from a new random
		// angle between 0 and 359 degrees.
		CurrentSelectedWeapon.MuzzleFlashPosition.transform.localRotation *= Quaternion.Euler(0, 0, Random.Range(0, 360));

		Quaternion MuzzleFlashRotation 	= CurrentSelectedWeapon.MuzzleFlashPosition.transform.rotation;
		Vector3 MuzzleFlashPos 					= CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;
		
		GameObject muzzleFlash = (GameObject)Instantiate (CurrentSelectedWeapon.MuzzleFlash, MuzzleFlashPos, MuzzleFlashRotation);
		TPSA_Utils.SetParentToObject(muzzleFlash, CurrentSelectedWeapon.MuzzleFlashPosition);
	}
	
	void createCapsule()
	{
		if(CurrentSelectedWeapon.Capsule == null)
			return;

		// The shell spawns 0.2 units above the weapon with a random rotation and is ejected with
		// CapsuleForce plus 1 to 49.
		GameObject capsule = (GameObject)Instantiate (CurrentSelectedWeapon.Capsule, CurrentSelectedWeapon.Weapon.position + new Vector3(0, 0.2f, 0), Random.rotation);

		// Without a CapsulePosition, shells are ejected along the weapon's right axis.
		if(CurrentSelectedWeapon.CapsulePosition == null)
		{
			capsule.GetComponent<Rigidbody>().AddForce((CurrentSelectedWeapon.Weapon.right) * (CurrentSelectedWeapon.CapsuleForce + Random.Range(1, 50)));
		}
		else
		{
			capsule.GetComponent<Rigidbody>().AddForce((CurrentSelectedWeapon.CapsulePosition.right) * (CurrentSelectedWeapon.CapsuleForce + Random.Range(1, 50)));
		}
	}
	
	void createBulletMark(RaycastHit hit)
	{
	}
	
	// Fires the current weapon, or plays the no bullets sound once in a while when it is empty
	public void WhileShooting()
	{
		// Weapon has bullets left
		if(CurrentSelectedWeapon.BulletsLeft > 0)
		{
			// Bullet size on the crosshair
			crosshairCurretSize = Mathf.SmoothDamp(crosshairCurretSize, crosshairMaxSize, ref crosshairAnimSpeed, CrosshairSmoothTime);
			
			// Shoot Sound (played very frequently)
			if(CurrentSelectedWeapon.ShootSound != null)
				TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.ShootSound, CurrentSelectedWeapon.MuzzleFlashPosition != null ? CurrentSelectedWeapon.MuzzleFlashPosition.transform.position : transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1.0f);
			
			// Subtracts the bullets left of the weapon by 1
			CurrentSelectedWeapon.BulletsLeft --;
			
			createCapsule(); // Create the capsule object (bullet shell, grenade shell, etc...)
			createMuzzleFlash(); // Muzzle flash
			
			// RAYCAST type
			if(CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Raycast)
				RaycastFire(); // Method for the RAYCAST type
			
			// PHYSICS type
			else if(CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Physics)
				PhysicsFire(); // Method for the PHYSICS type
			
			// TRAJECTORY
			else if(CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Trajectory)
				TrajectoryFire();
		}
		else
		{
			// Bullet must wait until the sound ends playing to shoot again (if there is one)
			if(lastTimePlayedFX < Time.time)
			{
				// Make it able to send the sound once in a while
				lastTimePlayedFX = Time.time + 1.0f;
				
				// No Bullets Sound (played once in a while)
				if(CurrentSelectedWeapon.NoBulletsSound != null)
					TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.NoBulletsSound, CurrentSelectedWeapon.MuzzleFlashPosition != null ? CurrentSelectedWeapon.MuzzleFlashPosition.transform.position : transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1.0f);
			}
		}
	}
	
	// Is Reloading. Put here the conditions to reload the weapon THe funciton will be called everytime the player wants to reload
	public void WhileReloading()
	{
		UseBulletBox();
	}
	
	// Use a weapon bullet box to reload the weapon
	public void UseBulletBox()
	{
		// inventoryItem is filled by Update, so a reload does nothing until Update has cached the
		// box for the current weapon or when no box is left.
		if(inventoryItem == null || inventoryItem.Id != CurrentSelectedWeapon.WeaponId)
			return;
		
		if(inventoryItem.Qtd <= 0)
			return;
		
		PController.PInventory.UseItem(inventoryItem.Name, inventoryItem.Id, TPSA_Object.Type.BulletBox, -1);
		
		// A reload always refills to MaxBullets, and any bullets still in the weapon are not
		// returned to the box.
		CurrentSelectedWeapon.BulletsLeft = CurrentSelectedWeapon.MaxBullets;
	}

	/// <summary>
	/// This overload refills the weapon without taking a box from the inventory and reports false
	/// when the weapon is not owned.
	/// </summary>
	public bool UseBulletBox(int WeaponId)
	{
		int weaponCount = Weapons.Length;
		for(int i = 0; i < weaponCount; i++)
		if(Weapons[i].WeaponId == WeaponId)
		if(Weapons[i].HasWeapon)
		{
			Weapons[i].BulletsLeft = Weapons[i].MaxBullets;
			return true;
		}

		return false;
	}

	// Add the weapon to the enemy or to the player INVENTORY
	public TPSA_WeaponConfig PickUpWeapon(int weaponId)
	{
		foreach(TPSA_WeaponConfig config in Weapons)
		if(config.WeaponId == weaponId)
		{
			// SelectWeapon clears and sets IsSelected again; with duplicate ids only the first
			// match is picked up.
			config.IsSelected = true;
			config.HasWeapon = true;
			
			SelectWeapon(weaponId); // Select the weapon
			return config;
		}

		return null;
	}
	
	// Return the first weapon with the given bullet type
	public TPSA_WeaponConfig SelectWeaponByType(TPSA_BulletType.Type tp)
	{
		// The weapon returned may not be owned by the player.
		foreach(TPSA_WeaponConfig config in Weapons)
		if(config.BulletType == tp)
			return config;

		return null;
	}

	/* Calculates the distance from the player to the target at the center of the screen.
	 */
	void CalculateDistance(float _range)
	{
		// Dont do anything without a weapon or a WeaponMuzzlepoint
		if(!PController.IsAimed || CurrentSelectedWeapon == null || CurrentSelectedWeapon.MuzzleFlashPosition == null)
			return;
		
		RaycastHit hit;
		// The distance check casts from Camera.main, while shots cast from PCamera.CameraObject.
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
		bool hitSomething = false;
		
		// Cast a ray from the center of the screen
		if(Physics.Raycast(ray, out hit, _range, ValidLayers))
		{	
			// A collider has been hit
			if(hit.collider != null && hit.collider.tag != null)
			if(hit.collider.tag != string.Empty)
			if(hit.collider.tag != "Untagged")
			{
				// Assigning tag here changes the tag of this controller's own GameObject to the
				// tag of the collider under the screen centre.
				tag = hit.collider.tag; // Update my colision tag, so i can remember where i was looking at
				hitSomething = true;
				
				// The distance is measured from the character, not from the camera.
				DistanceToTarget = Vector3.Distance(hit.point, PController.AimController.Character.position);
			}
		}
		else
		{
			hitSomething = false; // Did not hit anything
			// On a miss the distance becomes the full range, which clears ReachMinimumDistance; a
			// hit on an untagged collider keeps the previous distance and also clears it.
			DistanceToTarget = _range; // Updates the distance with the long distance
		}
		
		/* If the character has hit something closer than
		 * the minimum distance to aim, flag it */
		if(DistanceToTarget > 0 && DistanceToTarget < MinimumDistanceToAim && hitSomething != false)
		{
			ReachMinimumDistance = true;
		}
		else
		{
			ReachMinimumDistance = false;
		}
	}
	
	// Instantiate the hit particle rotated based on the normal
	GameObject InstantiateParticle(RaycastHit hit, GameObject particle)
	{
		// The particle's up axis is turned to the surface normal and parented to the hit object so
		// it follows it when it moves.
		Quaternion rot = Quaternion.FromToRotation (Vector3.up, hit.normal);
		Vector3 pos = hit.point;
		GameObject particleGo;
		
		particleGo = (GameObject) Instantiate (particle, pos, rot);
		particleGo.transform.parent = hit.transform;
		
		return particleGo;
	}

	/*
	 * This method applies the damage of the current weapon
	 * to the object hit by a melee attack.
	 */
	public void MeleeAttack(GameObject gm, RaycastHit hit)
	{
		TPSA_Damage md = new TPSA_Damage();
		md.hit = hit;
		md.collider = gm.GetComponent<Collider>();
		
		// Empty ray, because it is not a raycast shot
		md.ray = new Ray();
		
		md.Damage = CurrentSelectedWeapon.Damage;
		md.Power = CurrentSelectedWeapon.Power;
		
		// DontRequireReceiver lets hits on objects without a ReceiveDamage handler pass silently.
		gm.GetComponent<Collider>().SendMessageUpwards("ReceiveDamage", md, SendMessageOptions.DontRequireReceiver);
		
		// Hit particle
		GameObject hitObject = TPSA_HitParticle.Instance.SelectHitParticle(gm.GetComponent<Collider>().tag); // Select the hit particle to instantiate
		
		// If the hit particle exists
		if(hitObject != null)
			InstantiateParticle(hit, hitObject); // Instantiate + rotation the particle based on the hit normal
	}
	
	///////////////////////////////////////////////////////////////// RAYCAST FIRE
	// RAYCAST type weapon. Shoot a raycast and hit something
	void RaycastFire()
	{
		if(!HasWeaponSelected())
			return;
		
		// BulletsLeft drops by one per WhileShooting call, so every pellet of a multi-pellet shot
		// comes from that single bullet, each with its own spread.
		for(int i = 0; i < CurrentSelectedWeapon.BulletPerShot; i++)
		{
			RaycastHit hit;
			
			// Bullet direction
			Vector3 dir;
			
			// Accuracy is an offset in viewport units around the screen centre: 0.02 scatters the
			// ray up to 2% of the screen width and height either side.
			Ray ray = PController.PCamera.CameraObject.ViewportPointToRay(new Vector3(0.5f + Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0.5f + Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0));
			
			// Cast the shot from the camera
			if(Physics.Raycast(ray, out hit, CurrentSelectedWeapon.ShootRange))
			{	
				// dir points from the hit back toward the muzzle (the camera without one), so the
				// force below uses -Power to push the body away from the shooter.
				dir = (-(hit.point - (CurrentSelectedWeapon.MuzzleFlashPosition != null ? CurrentSelectedWeapon.MuzzleFlashPosition.position : ray.origin))).normalized; // Direction
				
				if(hit.rigidbody)
					hit.rigidbody.AddForceAtPosition(dir * -CurrentSelectedWeapon.Power, hit.point); // Apply force to the rigidbody
				
				// A collider has been hit, must be different of null, a tag must be reconized and cannot be Untagged
				if(hit.collider != null && hit.collider.tag != null)
				if(hit.collider.tag != string.Empty)
				if(hit.collider.tag != "Untagged")
				{
					// Random.Range with ints excludes the upper bound, so the roll is 0 to 5 and
					// case 6 never runs; cases 0 and 3 give a one in three chance per hit.
					switch(Random.Range(0,6))
					{
						case 0:
						case 3:
						case 6:
							// This shares lastTimePlayedFX with the empty-clip sound in
							// WhileShooting, so either sound holds the other back for one second.
							if(lastTimePlayedFX < Time.time)
							{
								lastTimePlayedFX = Time.time + 1.0f;
								TPSA_Utils.PlaySoundAtPosition(TPSA_Sounds.Instance.SelectRandomFxAudio(), hit.point, 1, hit.transform, 1.0f);
							}
							
							break;
					}
					
					// Instantiate the hit particle if the object exist
					GameObject hitObject = TPSA_HitParticle.Instance.SelectHitParticle(hit.collider.tag); // Select the hit particle to instantiate
					
					if(hitObject != null)
						InstantiateParticle(hit, hitObject); // Instantiate + rotation the particle based on the hit normal
					
					
					// Sounds only can be played once in a while.
					if(lastTimePlayedHit < Time.time)
					{
						lastTimePlayedHit = Time.time + 0.3f;
						
						TPSA_Utils.PlaySoundAtPosition(TPSA_Sounds.Instance.SelectHitAudio(hit.collider.tag), hit.point, 1, hit.transform, 1.6f);
					}
					
					TPSA_Damage md 	= new TPSA_Damage();
					md.hit 					= hit;
					md.collider 		= hit.collider;
					md.ray 					= ray;
					md.Damage 			= CurrentSelectedWeapon.Damage;
					md.Power 				= CurrentSelectedWeapon.Power;
					
					hit.collider.SendMessageUpwards("ReceiveDamage", md, SendMessageOptions.DontRequireReceiver);			
					
					hitObject = null;
				}
			}
		}
	}	
	
	
	///////////////////////////////////////////////////////////////// PHYSICS FIRE
	// Shoot a object, PHYSICS type
	void PhysicsFire()
	{
		if(CurrentSelectedWeapon.PhysicsFireObject != null && CurrentSelectedWeapon.PhysicsFireObjectPosition != null)
		{		
			TPSA_Damage damageInformation = new TPSA_Damage();
			damageInformation.hit = new RaycastHit(); // Null, because its a BULLET or Object to be FIRED, so, no colision yet
			damageInformation.collider = null; // Null, same reason as above. No collider.
			damageInformation.ray = new Ray(); // Null, because its not a simple raycast
			damageInformation.Damage = CurrentSelectedWeapon.Damage;
			damageInformation.Power = CurrentSelectedWeapon.Power;
			
			RaycastHit hit;
			Ray ray = PController.PCamera.CameraObject.ViewportPointToRay(new Vector3(0.5f + Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0.5f + Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0));
			
			Physics.Raycast(ray, out hit, CurrentSelectedWeapon.ShootRange);
			
			GameObject physicsObject = (GameObject) Instantiate (CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
			TPSA_PhysicsFireObject physicsFireObject = physicsObject.GetComponent<TPSA_PhysicsFireObject>();
			physicsFireObject.DamageInformation = damageInformation;
			
			Rigidbody rigidBody = physicsObject.GetComponent<Rigidbody>();
			
			// The prefab may be stored kinematic or as a trigger; both are switched off so it
			// flies and collides.
			rigidBody.isKinematic = false;
			rigidBody.GetComponent<Collider>().isTrigger = false;
			
			// Store the fired object so FixedUpdate can push it
			physicsObjects = physicsObject;
		}
	}
	
	void TrajectoryFire()
	{
		TPSA_Damage damageInformation = new TPSA_Damage();
		damageInformation.hit = new RaycastHit(); // Null, because its a BULLET or Object to be FIRED, so, no colision yet
		damageInformation.collider = null; // Null, same reason as above. No collider.
		damageInformation.ray = new Ray(); // Null, because its not a simple raycast
		damageInformation.Damage = CurrentSelectedWeapon.Damage;
		damageInformation.Power = CurrentSelectedWeapon.Power;

		GameObject physicsObject = (GameObject) Instantiate (CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
		TPSA_PhysicsFireObject physicsFireObject = physicsObject.GetComponent<TPSA_PhysicsFireObject>();
		physicsFireObject.DamageInformation = damageInformation;
		
		Rigidbody rigidBody = physicsObject.GetComponent<Rigidbody>();
		
		rigidBody.isKinematic = false;
		rigidBody.GetComponent<Collider>().isTrigger = false;
		// Velocity is cleared so the impulse alone sets the launch velocity, equal to the impulse
		// divided by the body's mass.
		rigidBody.GetComponent<Rigidbody>().velocity = Vector3.zero;
		
		rigidBody.GetComponent<Rigidbody>().AddForce(PController.GetStartingVelocity(), ForceMode.Impulse);
	}
}
