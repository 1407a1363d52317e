/*
 * Rebuilds the troop list on each SetData call: it removes the previous rows, then clones the
 * hidden row prefab once per troop kind in the march and lets the table lay the clones out.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// The troops of one march, one row (TroopInfoBar) per troop kind, laid out by the table.
/// </summary>
public class MarchTroopsUIInfo : MonoBehaviour
{
    public TroopInfoBar rowPrefab;
    public UITable table;

    private readonly List<TroopInfoBar> _rows = new List<TroopInfoBar>();

    public void SetData(long marchId)
    {
        for (int i = 0; i < _rows.Count; i++)
        {
            // Detaching first takes the row out of the table right away; Destroy only acts at the
            // end of the frame, so Reposition would otherwise still count it.
            _rows[i].transform.parent = null;
            Destroy(_rows[i].gameObject);
        }
        _rows.Clear();
        MarchData march = DBManager.inst.DB_March.Get(marchId);
        if (march == null)
            return;
        NGUITools.SetActive(rowPrefab.gameObject, false);
        foreach (KeyValuePair<string, Unit> entry in march.troopsInfo.troops)
        {
            Unit_StatisticsInfo definition = entry.Value.Definition;
            // Troop kinds with no definition get no row.
            if (definition == null)
                continue;
            TroopInfo info = new TroopInfo();
            info.m_Level = definition.Troop_Tier;
            info.m_Icon = definition.Troop_ICON;
            info.m_Name = definition.Troop_Name_LOC_ID;
            GameObject go = Utils.DuplicateGOB(rowPrefab.gameObject, table.transform);
            NGUITools.SetActive(go, true);
            TroopInfoBar row = go.GetComponent<TroopInfoBar>();
            row.SetData(info, entry.Value.Count);
            _rows.Add(row);
        }
        table.Reposition();
    }
}
