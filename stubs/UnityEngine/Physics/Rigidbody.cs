// Stand-in for UnityEngine.Rigidbody and ForceMode: velocity, forces and gravity, integrated by Physics.HostStep.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        internal Vector3 velocityValue, angularVelocityValue;
        // Velocity changes waiting for the next physics step: continuous (per second) and instant.
        internal Vector3 pendingAcceleration, pendingVelocityChange, pendingAngularAcceleration;
        internal int pushes;   // times the physics step pushed it out of a collider

        public float mass = 1f;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        public Vector3 centerOfMass = Vector3.zero;

        public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        float InvMass { get { return mass > 0f ? 1f / mass : 0f; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force * InvMass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocityChange += force * InvMass; break;
                default: pendingVelocityChange += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }

        // Torque turns the body as if its inertia were its mass.
        public void AddTorque(Vector3 torque)
        {
            if (isKinematic) return;
            pendingAngularAcceleration += torque * InvMass;
        }
        public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque)); }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force, ForceMode.Force);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force));
        }

        /// <summary>Pushes away from the explosion (its center lowered by upwardsModifier), fading linearly to
        /// nothing at explosionRadius (0: no fading); bodies beyond the radius are not pushed.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 body = worldCenterOfMass;
            float distance = Vector3.Distance(body, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius) return;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = (body - from).normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(dir * (explosionForce * scale), mode);
        }

        /// <summary>One physics step: forces, gravity and drag into velocity, velocity into the transform.</summary>
        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                pendingAcceleration = pendingVelocityChange = pendingAngularAcceleration = Vector3.zero;
                return;
            }
            Vector3 v = velocityValue + pendingVelocityChange + pendingAcceleration * dt;
            if (useGravity) v += Physics.gravity * dt;
            velocityValue = v;
            Vector3 w = angularVelocityValue + pendingAngularAcceleration * dt;
            w *= Mathf.Clamp01(1f - angularDrag * dt);
            if (w.magnitude > MaxAngularVelocity) w = w.normalized * MaxAngularVelocity;
            if (freezeRotation) w = Vector3.zero;
            angularVelocityValue = w;
            pendingAcceleration = pendingVelocityChange = pendingAngularAcceleration = Vector3.zero;

            transform.position += v * dt;
            float radians = w.magnitude * dt;
            if (radians > 0f) transform.rotation = Quaternion.AngleAxis(radians * Mathf.Rad2Deg, w.normalized) * transform.rotation;
        }

        const float MaxAngularVelocity = 7f;
    }
}
