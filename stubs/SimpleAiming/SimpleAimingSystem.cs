// Stand-in for the SimpleAimingSystem asset: turns a bone (e.g. the spine) to aim at a target after animation.
using UnityEngine;

public class SimpleAimingSystem : MonoBehaviour
{
    public Transform Bone;
    public Transform Target;
    /// <summary>Aims every frame while true.</summary>
    public bool Updating = true;
    /// <summary>Aims once on the next frame, then clears itself.</summary>
    public bool OneUpdate;

    void LateUpdate()
    {
        if (!Updating && !OneUpdate)
            return;
        OneUpdate = false;
        if (Bone == null || Target == null)
            return;
        Vector3 direction = Target.position - Bone.position;
        if (direction.sqrMagnitude < 1e-8f)
            return;
        Bone.rotation = Quaternion.LookRotation(direction);
    }
}
