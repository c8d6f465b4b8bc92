/*
 * Projectile that, on its first collision with a collider on CheckLayer, spawns an impact prefab
 * and sound, sends damage to everything within DamageRange, pushes their rigidbodies outward, then
 * destroys itself.
 */
using UnityEngine;

public class TPSA_PhysicsFireObject : MonoBehaviour {

	public Transform selfTransform;
	public Rigidbody SelfRigidBody;
	public TPSA_Damage DamageInformation;
	public AudioClip ImpactAudio;
	public GameObject ImpactPrefab;
	public float DamageRange = 50f;
	public LayerMask CheckLayer;

	/// <summary>
	/// Latches after the first qualifying collision so the impact runs once.
	/// </summary>
	bool impactStarted = false;

	void Start ()
	{
		selfTransform = transform;
		SelfRigidBody = GetComponent<Rigidbody>();
	}

	void OnCollisionEnter (Collision collision)
	{
		if (!impactStarted)
		{
			int layer = collision.collider.gameObject.layer;
			// Bit test on the layer mask: a collider on layer 8 passes only if bit 256 is set in
			// CheckLayer.
			if ((CheckLayer.value & (1 << layer)) == (1 << layer))
			{
				impactStarted = true;
				impactReaction();
			}
		}
	}
	
	void impactReaction()
	{
		// The overlap query takes no layer mask, so every collider within the radius is damaged,
		// not only those on CheckLayer.
		Collider[] colliders = Physics.OverlapSphere (selfTransform.position, DamageRange);
		
		if (ImpactPrefab != null)
		{
			Instantiate(ImpactPrefab, selfTransform.position, selfTransform.rotation);
			Destroy(this.gameObject, 6f);
		}
		
		if (ImpactAudio != null)
		{
			TPSA_Utils.PlaySoundAtPosition(ImpactAudio, selfTransform.position, 1f, null, DamageRange);
		}

		foreach (Collider hit in colliders)
		{
			// One shared TPSA_Damage object is reused, and its collider field is overwritten
			// before each message so each receiver sees its own collider.
			DamageInformation.collider = hit;
			hit.SendMessageUpwards("ReceiveDamage", DamageInformation, SendMessageOptions.DontRequireReceiver);
			
			Rigidbody rb = hit.GetComponent<Rigidbody>();
			if (rb == null)
				continue;
			
			rb.AddExplosionForce(DamageInformation.Power, selfTransform.position, DamageRange, 0f, ForceMode.VelocityChange);
			rb = null;
		}

		Destroy(this.gameObject);
	}
}
