using UnityEngine;

namespace Troops
{
    /// <summary>
    /// The troop views of the marches on the world map. CreateTroopViews makes the root object
    /// they are placed under, once, below the given parent.
    /// </summary>
    public class TroopViewPool
    {
        private Transform m_Root;

        public Transform Root
        {
            get { return m_Root; }
        }

        public void CreateTroopViews(Transform parent)
        {
            if (m_Root == null)
            {
                m_Root = new GameObject("TroopViews").transform;
                m_Root.parent = parent;
                m_Root.localPosition = Vector3.zero;
            }
        }
    }
}
