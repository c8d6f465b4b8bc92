/*
 * Drives the player HUD each frame from the controller's selected weapon and health. It updates
 * the ammo text, the weapon icon, a radial health circle tinted between two colors, and an ammo
 * strip picked from an array of textures. ShowPickupObject shows a pickup banner that a coroutine
 * hides after two seconds. Nothing updates until PController is assigned.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TPSA_PlayerGUI : MonoBehaviour
{
	public static TPSA_PlayerGUI Instance;
	public TPSA_PlayerController PController;
	public Text Bullets;
	public RawImage Weapon;
	public Texture[] WeaponBullets;
	public RawImage WeaponBulletsSource;

	[SerializeField] private Image HealthCircle;
	[SerializeField] private Color start;
	[SerializeField] private Color end;

	public GameObject itemPrefab;
	public GameObject ItemsContainer;
	
	public RawImage PickupMessage;
	public RawImage PickupMessageTexture;
	public Text PickupMessageObjectName;

	private void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		HealthCircle.type = Image.Type.Filled;
		HealthCircle.fillMethod = Image.FillMethod.Radial360;
		HealthCircle.fillOrigin = (int)Image.Origin360.Bottom;
	}

	// Update is called once per frame
	void Update ()
	{
		if (PController == null)
			return;

		if (PController.PWController.CurrentSelectedWeapon != null)
		{
			TPSA_WeaponController weaponController = PController.PWController;

			int _bullets = weaponController.CurrentSelectedWeapon.BulletsLeft;
			// The second number is reserve ammo, spare boxes times magazine size: 7 rounds with 3
			// boxes of 7 reads 7 / 21.
			int _total = weaponController.CurrentSelectedWeapon.BulletBoxCount * weaponController.CurrentSelectedWeapon.MaxBullets;

			Bullets.text = _bullets + " / " + _total;

			// Melee weapons (bullet type None) hide the ammo count, and the icon branch below also
			// hides it when the weapon has no WeaponGUI texture.
			if (weaponController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None)
				Bullets.enabled = false;
			else
				Bullets.enabled = true;

			if (weaponController.CurrentSelectedWeapon.WeaponGUI != null)
			{
				Weapon.enabled = true;
				Weapon.texture = weaponController.CurrentSelectedWeapon.WeaponGUI;
			}
			else
			{
				Bullets.enabled = false;
				Weapon.enabled = false;
			}
		}
		else
		{
			Weapon.texture = null;
			Weapon.enabled = false;
			Bullets.enabled = false;
		}

		// health bar
        float currentHealthPct = PController.Health / PController.MaxHealth;
        // If Health is half of MaxHealth, half the circle fills and the color sits midway between
        // start and end.
        HealthCircle.fillAmount = currentHealthPct;
        HealthCircle.color = Color.Lerp(start, end, currentHealthPct);

		if (Bullets.enabled)
			ShowBullets();
		else if (WeaponBullets.Length > 0)
			WeaponBulletsSource.texture = WeaponBullets[0];
	}

	void ShowBullets ()
	{
		if (WeaponBullets.Length > 0)
		{
			// The index counts loaded plus reserve rounds and is clamped to the texture array: 5
			// left plus 2 boxes of 7 is 19, shown as index 9 when only 10 textures exist.
			int curBullets = PController.PWController.CurrentSelectedWeapon.BulletsLeft + (PController.PWController.CurrentSelectedWeapon.MaxBullets * PController.PWController.CurrentSelectedWeapon.BulletBoxCount);

			if (curBullets >= WeaponBullets.Length)
				curBullets = WeaponBullets.Length - 1;

			if (curBullets < 0)
				curBullets = 0;

			WeaponBulletsSource.texture = WeaponBullets[curBullets];
		}
	}

	public void ShowPickupObject (Texture tex, string name)
	{
		PickupMessage.gameObject.SetActive (true);
		PickupMessage.enabled = true;
		PickupMessageTexture.texture = tex;
		PickupMessageObjectName.text = name;

		// Each call starts its own timer, and an earlier timer still hides the banner two seconds
		// after its own start.
		StartCoroutine (showPickupMessage ());
	}

	private IEnumerator showPickupMessage ()
	{
		yield return new WaitForSeconds (2f);

		PickupMessage.enabled = false;
		PickupMessage.gameObject.SetActive (false);

		yield break;
	}
}
