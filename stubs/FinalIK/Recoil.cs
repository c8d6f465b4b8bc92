// Stand-in for FinalIK's RootMotion.FinalIK.Recoil: a fired kick offsets a transform (e.g. the gun hand) and eases back over time.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class Recoil : MonoBehaviour
    {
        /// <summary>The transform kicked back; without one the kick is only recorded.</summary>
        public Transform target;
        /// <summary>Local rotation per unit of magnitude, in degrees (default: muzzle up).</summary>
        public Vector3 rotationOffset = new Vector3(-5f, 0f, 0f);
        /// <summary>Local position per unit of magnitude (default: back along the local z).</summary>
        public Vector3 positionOffset = new Vector3(0f, 0f, -0.02f);
        /// <summary>Time constant of the return, in seconds: the kick falls to about a third in this time.</summary>
        public float recoverTime = 0.15f;

        private float magnitude;
        private Vector3 appliedPosition;
        private Quaternion appliedRotation = Quaternion.identity;

        /// <summary>Starts a kick of the given strength.</summary>
        public void Fire(float magnitude)
        {
            this.magnitude += Mathf.Max(0f, magnitude);
        }

        void Update()
        {
            if (magnitude > 0f)
            {
                magnitude *= Mathf.Exp(-Time.deltaTime / Mathf.Max(recoverTime, 1e-4f));
                if (magnitude < 1e-4f)
                    magnitude = 0f;
            }
            if (target == null)
                return;
            // Take off what was applied last frame, then apply the kick as it is now.
            Quaternion rotation = Quaternion.Euler(rotationOffset * magnitude);
            target.localRotation = target.localRotation * Quaternion.Inverse(appliedRotation) * rotation;
            target.localPosition = target.localPosition - appliedPosition + positionOffset * magnitude;
            appliedRotation = rotation;
            appliedPosition = positionOffset * magnitude;
        }
    }
}
