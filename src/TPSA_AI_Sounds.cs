/*
 * Holds footstep clip arrays and, through the static Instance set in Awake, lets footstep
 * components pick a random clip for a surface tag. SelectHitAudio returns null for a null tag, a
 * tag it does not match, or an empty array.
 */
using UnityEngine;

public class TPSA_AI_Sounds : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to awaken wins, and it stays null until some instance has
    /// awakened.
    /// </summary>
    public static TPSA_AI_Sounds Instance;

    [Header("Footsteps")]
    public AudioClip[] FootstepsConcrete;
    public AudioClip[] FootstepsDirty;
    public AudioClip[] FootstepsForest;
    public AudioClip[] FootstepsGravel;
    public AudioClip[] FootstepsMetal;
    public AudioClip[] FootstepsWood;

    private void Awake()
    {
        Instance = this;
    }

    public AudioClip SelectHitAudio(string HitTag)
    {
        AudioClip result = null;
        if (HitTag != null)
        {
            switch (HitTag)
            {
                case "Concrete":
                    if (FootstepsConcrete.Length > 0)
                    {
                        // Random.Range with int arguments excludes the upper bound, so any index
                        // from 0 to Length-1 can be chosen.
                        result = FootstepsConcrete[Random.Range(0, FootstepsConcrete.Length)];
                    }
                    break;
                case "Metal":
                    if (FootstepsMetal.Length > 0)
                    {
                        result = FootstepsMetal[Random.Range(0, FootstepsMetal.Length)];
                    }
                    break;
                case "Wood":
                    if (FootstepsWood.Length > 0)
                    {
                        result = FootstepsWood[Random.Range(0, FootstepsWood.Length)];
                    }
                    break;
                case "Forest":
                    if (FootstepsForest.Length > 0)
                    {
                        result = FootstepsForest[Random.Range(0, FootstepsForest.Length)];
                    }
                    break;
            }
        }

        return result;
    }
}
