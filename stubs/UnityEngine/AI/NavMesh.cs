// Stand-in for UnityEngine's NavMeshAgent, NavMesh, NavMeshPath and NavMeshPathStatus (Unity 5 names, in
// UnityEngine): every path is the straight line to the destination.
using System;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public sealed class NavMeshPath
    {
        internal Vector3[] cornerPoints = new Vector3[0];
        public Vector3[] corners { get { return (Vector3[])cornerPoints.Clone(); } }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        /// <summary>The straight path [from, to].</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.cornerPoints = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    /// <summary>Moves straight towards its destination at speed in its Update, turning to face where it goes.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public bool updatePosition = true;
        public bool updateRotation = true;
        internal bool hasDestination;
        internal Vector3 destinationValue;
        internal Vector3 simulatedPosition;
        internal bool simulated;
        internal bool stopped;
        internal Vector3 velocityValue;

        // Unity reports these calls on an agent that is not active as errors.
        bool Active(string member)
        {
            if (isActiveAndEnabled) return true;
            Debug.LogError("\"" + member + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        /// <summary>Where the agent is: its transform, unless updatePosition is off and it moves on its own.</summary>
        Vector3 Position
        {
            get
            {
                if (updatePosition || !simulated) { simulatedPosition = transform.position; simulated = true; }
                return simulatedPosition;
            }
        }

        public Vector3 destination
        {
            get { return hasDestination ? destinationValue : Position; }
            set { SetDestination(value); }
        }
        public bool SetDestination(Vector3 target)
        {
            if (!Active("SetDestination")) return false;
            destinationValue = target;
            hasDestination = true;
            return true;
        }

        public void Stop() { if (Active("Stop")) { stopped = true; velocityValue = Vector3.zero; } }
        public void Resume() { if (Active("Resume")) stopped = false; }

        /// <summary>The straight distance left to the destination (0 without one).</summary>
        public float remainingDistance
        {
            get
            {
                if (!Active("remainingDistance")) return float.PositiveInfinity;
                return hasDestination ? Vector3.Distance(Position, destinationValue) : 0f;
            }
        }
        public bool pathPending { get { return false; } }
        /// <summary>[position, destination], or just the position without a destination.</summary>
        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                p.cornerPoints = hasDestination ? new[] { Position, destinationValue } : new[] { Position };
                p.status = NavMeshPathStatus.PathComplete;
                return p;
            }
        }
        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasDestination || stopped) return Vector3.zero;
                Vector3 to = destinationValue - Position;
                return to.magnitude > stoppingDistance ? to.normalized * speed : Vector3.zero;
            }
        }

        void Update()
        {
            Vector3 from = Position;
            velocityValue = Vector3.zero;
            if (!hasDestination || stopped || Time.deltaTime <= 0f) return;
            Vector3 to = destinationValue - from;
            float step = Math.Min(speed * Time.deltaTime, to.magnitude - stoppingDistance);
            if (step <= 0f) return;
            Vector3 dir = to.normalized;
            simulatedPosition = from + dir * step;
            velocityValue = dir * (step / Time.deltaTime);
            if (updatePosition) transform.position = simulatedPosition;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
        }
    }
}
