// Stand-in for Standard Assets' UnityStandardAssets.Water.Water (the game's version with a WaterPoint marking the water level).
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class Water : MonoBehaviour
    {
        /// <summary>The point whose height is the water level; the water's own transform when none is set.</summary>
        public Transform WaterPoint;

        void Awake()
        {
            if (WaterPoint == null)
                WaterPoint = transform;
        }
    }
}
