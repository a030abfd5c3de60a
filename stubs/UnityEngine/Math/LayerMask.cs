// Stand-in for UnityEngine.LayerMask (Unity engine): bit mask of layers, interchangeable with int.
namespace UnityEngine
{
    /// <summary>
    /// Lacks Unity's GetMask and NameToLayer.
    /// </summary>
    public struct LayerMask
    {
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }
    }
}
