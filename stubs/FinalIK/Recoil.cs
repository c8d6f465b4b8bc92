// Stand-in for FinalIK's RootMotion.FinalIK.Recoil: the game only fires it and never gives it a transform to kick, so a kick moves nothing.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class Recoil : MonoBehaviour
    {
        /// <summary>Starts a kick of the given strength.</summary>
        public void Fire(float magnitude) { }
    }
}
