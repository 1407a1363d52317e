using System.Collections.Generic;
using DB;
using UnityEngine;

namespace Troops
{
    /// <summary>
    /// The troop views of the marches on the world map. CreateTroopViews makes the root object
    /// they are placed under, once, below the given parent; from then on each march of DB_March
    /// has a view there, at the march's start, with its path drawn to its end (the player's, an
    /// ally's or an enemy's path, as AttackShowTroopController picks them), until the march is
    /// removed.
    /// </summary>
    public class TroopViewPool
    {
        private Transform m_Root;
        private readonly Dictionary<long, GameObject> m_Views = new Dictionary<long, GameObject>();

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
                DBManager.inst.DB_March.onDataCreate += PlaceView;
                DBManager.inst.DB_March.onDataUpdate += PlaceView;
                DBManager.inst.DB_March.onDataRemove += RemoveView;
                List<MarchData> marches = DBManager.inst.DB_March.Marches;
                for (int i = 0; i < marches.Count; i++)
                    PlaceView(marches[i].marchId);
            }
        }

        /// <summary>
        /// The view of the march; null when it has none.
        /// </summary>
        public GameObject GetView(long marchId)
        {
            GameObject view;
            m_Views.TryGetValue(marchId, out view);
            return view;
        }

        private void PlaceView(long marchId)
        {
            MarchData march = DBManager.inst.DB_March.Get(marchId);
            if (march == null || PVPMapData.MapData == null)
                return;
            RemoveView(marchId);
            GameObject view = new GameObject("March" + marchId);
            view.transform.parent = m_Root;
            Vector3 start = PVPMapData.MapData.ConvertTileKXYToWorldPosition(march.startLocation);
            view.transform.position = start;
            m_Views[marchId] = view;

            GameObject path = MapUtils.Instantiate(PathPrefab(march));
            MarchPathScroll scroll = path != null ? path.GetComponent<MarchPathScroll>() : null;
            if (scroll != null)
            {
                path.transform.parent = m_Root;
                scroll.SetPath(start, PVPMapData.MapData.ConvertTileKXYToWorldPosition(march.endLocation), view.transform);
            }
        }

        private void RemoveView(long marchId)
        {
            GameObject view;
            if (m_Views.TryGetValue(marchId, out view))
            {
                m_Views.Remove(marchId);
                Object.Destroy(view);
            }
        }

        private static string PathPrefab(MarchData march)
        {
            if (march.ownerUid == PlayerData.inst.uid)
                return "Prefab/Kingdom/MarchPathPlayer";
            if (march.ownerAllianceId != 0 && march.ownerAllianceId == PlayerData.inst.allianceId)
                return "Prefab/Kingdom/MarchPathAlly";
            return SettingManager.Instance.IsDaltonOff ? "Prefab/Kingdom/MarchPathEnemy" : "Prefab/Kingdom/PathEnemyDalton";
        }
    }
}
