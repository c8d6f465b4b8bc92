// Stand-in for UnityEngine.LayerMask (32-bit layer mask).
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        /// <summary>
        /// Get-only here; Unity's value is settable.
        /// </summary>
        public int value { get { return m_Mask; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

        public override string ToString() { return m_Mask.ToString(); }
    }
}
