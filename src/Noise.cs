/*
 * Jitters a UI noise image while the component is enabled. Awake records the rest pose, hides the
 * image and disables the component. OnEnable shows the image and starts a self-rescheduling
 * NoUpdate loop, and OnDisable hides it and cancels the loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class Noise : MonoBehaviour {

	public Image NoiseImage;
	public RectTransform RectNoise;
	Vector2 StartPos;
	bool Enabled = false;
	Quaternion RandomRot;
	// Use this for initialization
	void Awake () {
		RandomRot = RectNoise.localRotation;
		StartPos = RectNoise.anchoredPosition;
		Enabled = false;
		NoiseImage.enabled = false;
		this.enabled = false;
	}
	void NoUpdate () {
		// Integer Random.Range(1, 10) gives 1–9, so the offset from the start position is under 9
		// units.
		RectNoise.anchoredPosition = Random.insideUnitCircle*Random.Range(1,10) + StartPos;
		// Writes the stored quaternion's z component directly rather than an angle.
		RandomRot.z = Random.Range(0f,1f);
		RectNoise.localRotation = RandomRot;
		if(Enabled)
		{
			// Repeats after about five frames' worth of time.
			Invoke("NoUpdate",Time.deltaTime*5);
		}
	}
	void OnEnable()
	{
		Enabled = true;
		NoiseImage.enabled = true;
		NoUpdate();
	}
	void OnDisable()
	{
		Enabled = false;
		NoiseImage.enabled = false;
		CancelInvoke("NoUpdate");
	}
}
