/*
 * Plays a footstep clip when this foot trigger enters a collider whose layer is in hitLayer. The
 * clip is chosen from the collider's tag through the TPSA_AI_Sounds singleton, and volume and
 * pitch scale with MovementSpeed. CanPlay and lastTime together allow one strike per contact and
 * at most one every 0.6 seconds.
 */
using UnityEngine;

public class TPSA_AI_FootstepsSounds : MonoBehaviour
{
    public bool CanPlay = true;
    public Collider FootCollider;
    public float MovementSpeed;
    public AudioSource FootAudioSource;
    public LayerMask hitLayer;
    private float lastTime;

    private void Start()
    {
        if (FootAudioSource == null)
        {
            FootAudioSource = gameObject.GetComponent<AudioSource>();
        }

        if (FootCollider == null)
        {
            FootCollider = gameObject.GetComponent<BoxCollider>();
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (CanPlay && Time.time > lastTime)
        {
            int layer = col.gameObject.layer;
            // The test passes only when the collider's layer bit is already set in hitLayer.
            if (hitLayer.value == (hitLayer.value | (1 << layer)))
            {
                lastTime = Time.time + 0.6f;
                FootStrike(col.tag);
                CanPlay = false;
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        CanPlay = true;
    }

    public void FootStrike(string tag)
    {
        float volume = 1f;
        float pitch = 1f;
        if (MovementSpeed < 0.1f)
        {
            // Negative speeds are mirrored, so volume grows with the size of the speed: a speed of
            // -2 or 2 gives 0.1 + 0.7 = 0.8.
            volume = Mathf.Clamp01(0.1f + MovementSpeed * -1f * 0.35f);
        }
		else
		{
            volume = Mathf.Clamp01(0.1f + MovementSpeed * 0.35f);
        }

        if (MovementSpeed < 0.1f)
        {
            pitch = Mathf.Clamp01(0.77f);
        }
        else if (MovementSpeed < -0.1f)
        {
            pitch = Mathf.Clamp01(0.77f + MovementSpeed * -1f * 0.3f);
        }
		else
		{
            // Pitch rises by 0.3 per unit of speed above 0.77 and is capped at 1; for example, a
            // speed of 0.5 gives 0.92.
            pitch = Mathf.Clamp01(0.77f + MovementSpeed * 0.3f);
        }

        FootAudioSource.pitch = pitch;
        FootAudioSource.PlayOneShot(SelectFootSound(tag), volume);
    }

    private AudioClip SelectFootSound(string cTag)
    {
        if (cTag == null)
        {
            return null;
        }

        return TPSA_AI_Sounds.Instance.SelectHitAudio(cTag);
    }
}
