using UnityEngine;

/// <summary>
/// Small helpers shared by the kit.
/// </summary>
public class TPSA_Utils
{
	// Puts the object under the parent, keeping its world position and rotation
	public static void SetParentToObject(GameObject go, Transform parent)
	{
		go.transform.parent = parent;
	}

	// Plays the clip once from a new object at the position, following the parent when one is
	// given; the object is removed when the clip ends
	public static AudioSource PlaySoundAtPosition(AudioClip clip, Vector3 position, float volume, Transform parent, float minDistance)
	{
		// The sound selectors return null for unknown tags; there is nothing to play then
		if(clip == null)
			return null;

		GameObject go = new GameObject("One shot audio");
		go.transform.position = position;

		if(parent != null)
			go.transform.parent = parent;

		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.minDistance = minDistance;
		source.Play();

		Object.Destroy(go, clip.length);

		return source;
	}
}
