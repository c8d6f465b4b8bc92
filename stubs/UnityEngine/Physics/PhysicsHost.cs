// Stand-in host API for the physics part (not Unity's): what a scene built in code sets on colliders.
namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>The local box a MeshCollider stands for (its mesh's bounds; default a unit cube).</summary>
        public static void SetMeshColliderBounds(MeshCollider collider, Bounds localBounds) { collider.localBounds = localBounds; }
    }
}
