// Stand-in for Unity's HeadLookController sample: turns the head toward a world point, limited to an angle from the body.
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
    public Transform head;
    /// <summary>The world point looked at.</summary>
    public Vector3 target;
    /// <summary>0 keeps the head as it is, 1 looks fully at the target.</summary>
    public float effect = 1f;
    /// <summary>The most the head turns away from the body's forward, in degrees.</summary>
    public float maxAngle = 70f;

    void LateUpdate()
    {
        if (head == null)
            return;
        Vector3 direction = target - head.position;
        if (direction.sqrMagnitude < 1e-8f)
            return;
        Quaternion body = transform.rotation;
        Quaternion look = Quaternion.LookRotation(direction, transform.up);
        float angle = Quaternion.Angle(body, look);
        if (angle > maxAngle)
            look = Quaternion.Slerp(body, look, maxAngle / angle);
        head.rotation = Quaternion.Slerp(head.rotation, look, effect);
    }
}
