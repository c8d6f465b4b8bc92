/*
 * Scene-wide lookup from a surface tag to the impact effect prefab to spawn there, reached through
 * the static Instance that Awake sets.
 */
using UnityEngine;

public class TPSA_HitParticle : MonoBehaviour {

	public static TPSA_HitParticle Instance;
	public GameObject MetalParticle;
	public GameObject BodyParticle;
	public GameObject WaterParticle;
	public GameObject ConcreteParticle;
	public GameObject BoxParticle;
	public GameObject WoodParticle;

	void Awake ()
	{
		Instance = this;
	}

	/// <summary>
	/// Several tags share a prefab: Body and Enemy give BodyParticle, Box and Carpet give
	/// BoxParticle, and Water and Wet give WaterParticle. Any other tag, or an unassigned field,
	/// returns null, so callers must check the result.
	/// </summary>
	public GameObject SelectHitParticle(string HitTag)
	{
        GameObject selected = null;

		switch(HitTag)
		{
			case "Concrete":
				selected = ConcreteParticle;
                break;
            case "Body":
                selected = BodyParticle;
                break;
			case "Enemy":
				selected = BodyParticle;
				break;
			 case "Water":
                selected = WaterParticle;
                break;
			case "Box":
				selected = BoxParticle;
                break;
			case "Carpet":
				selected = BoxParticle;
                break;
			case "Metal":
				selected = MetalParticle;
                break;
			case "Wet":
				selected = WaterParticle;
                break;
			case "Wood":
				selected = WoodParticle;
				break;
		};

		return selected;
	}
}
