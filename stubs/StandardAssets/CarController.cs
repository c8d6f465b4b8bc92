// Stand-in for Standard Assets' UnityStandardAssets.Vehicles.Car.CarController: a plain drive model moving the car's Rigidbody (or transform) from Move's inputs.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour
    {
        const float MetersPerSecondToMph = 2.23693629f;

        [SerializeField] private float m_MaximumSteerAngle = 25f;
        [SerializeField] private float m_Topspeed = 200f;             // mph
        [SerializeField] private float m_Acceleration = 6f;           // m/s² at full throttle
        [SerializeField] private float m_ReverseAcceleration = 3f;    // m/s² at full footbrake when stopped
        [SerializeField] private float m_BrakeDeceleration = 12f;     // m/s² at full footbrake when moving forward
        [SerializeField] private float m_HandbrakeDeceleration = 15f; // m/s² at full handbrake
        [SerializeField] private float m_WheelBase = 2.6f;            // metres between the axles, for turning

        private Vector3 m_Velocity;   // used when there is no Rigidbody

        public float BrakeInput { get; private set; }

        private Vector3 Velocity
        {
            get
            {
                Rigidbody body = GetComponent<Rigidbody>();
                return body != null && !body.isKinematic ? body.velocity : m_Velocity;
            }
        }

        /// <summary>
        /// Inputs are clamped as in Standard Assets: steering -1..1, accel 0..1, footbrake -1..0 (read as 0..1 brake),
        /// handbrake 0..1. Footbrake brakes while going forward faster than 5 mph, otherwise it reverses. Called each
        /// fixed step.
        /// </summary>
        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            steering = Mathf.Clamp(steering, -1f, 1f);
            accel = Mathf.Clamp(accel, 0f, 1f);
            BrakeInput = footbrake = -1f * Mathf.Clamp(footbrake, -1f, 0f);
            handbrake = Mathf.Clamp(handbrake, 0f, 1f);
            float steerAngle = steering * m_MaximumSteerAngle;

            float dt = Time.fixedDeltaTime;
            Rigidbody body = GetComponent<Rigidbody>();
            bool useBody = body != null && !body.isKinematic;
            Vector3 velocity = Velocity;
            float speed = Vector3.Dot(velocity, transform.forward);

            float newSpeed = speed + accel * m_Acceleration * dt;
            if (footbrake > 0f)
            {
                if (speed * MetersPerSecondToMph > 5f)
                    newSpeed = Mathf.MoveTowards(newSpeed, 0f, m_BrakeDeceleration * footbrake * dt);
                else
                    newSpeed -= m_ReverseAcceleration * footbrake * dt;
            }
            if (handbrake > 0f)
                newSpeed = Mathf.MoveTowards(newSpeed, 0f, m_HandbrakeDeceleration * handbrake * dt);
            float top = m_Topspeed / MetersPerSecondToMph;
            newSpeed = Mathf.Clamp(newSpeed, -top, top);

            // Turning like a bicycle: yaw rate = speed * tan(steer angle) / wheel base.
            float yawRate = newSpeed * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / m_WheelBase * Mathf.Rad2Deg;
            Quaternion rotation = Quaternion.AngleAxis(yawRate * dt, Vector3.up) * transform.rotation;
            if (useBody) body.rotation = rotation; else transform.rotation = rotation;

            Vector3 newVelocity = transform.forward * newSpeed;
            newVelocity.y = velocity.y;
            if (useBody)
            {
                body.velocity = newVelocity;
            }
            else
            {
                m_Velocity = newVelocity;
                transform.position += newVelocity * dt;
            }
        }
    }
}
