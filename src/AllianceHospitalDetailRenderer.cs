/*
 * Renders one member row in the hospital detail list: a header with collapsed and expanded states
 * showing rank, name, portrait and summed injured troops, plus a grid of per-unit rows. Unit rows
 * are built once from the injured-troop dictionary and sorted by tier, then by priority. Layout
 * runs as a chain: the grid's reposition triggers this row's table, and the table's reposition
 * calls back to the owner so its outer table can move the rows below.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;

public class AllianceHospitalDetailRenderer : MonoBehaviour
{
    public GameObject m_UnitPrefab;

    public UITexture m_PlayerIcon;

    public UILabel m_Ranking;

    public UILabel m_PlayerName;

    public UILabel m_TroopCount;

    public UITable m_Table;

    public UIGrid m_Grid;

    public GameObject m_Collapsed;

    public GameObject m_Expanded;

    private Dictionary<string, AllianceHospitalHealingData> m_InjuredTroops;

    private UserData m_UserData;

    private int m_Rank;

    private bool m_IsExpand;

    private Action m_OnChanged;

    private List<AllianceHospitalWoundedRenderer> m_WoundedList = new List<AllianceHospitalWoundedRenderer>();

    /// <summary>
    /// Must run before OnClicked, since every update method reads the user and troop data stored
    /// here.
    /// </summary>
    public void SetData(UserData userData, Dictionary<string, AllianceHospitalHealingData> injuredTroops, int ranking, Action onChanged)
    {
        m_UserData = userData;
        m_InjuredTroops = injuredTroops;
        m_Rank = ranking;
        m_OnChanged = onChanged;

        UpdateCommon();
        UpdateExpand();
        UpdateTroops();
    }

    public void OnClicked()
    {
        // Toggles between the two header states and reruns the grid and table layout, so the owner
        // resizes around the new height.
        m_IsExpand = !m_IsExpand;

        UpdateExpand();
        UpdateTroops();
    }

    private void UpdateExpand()
    {
        m_Collapsed.SetActive(!m_IsExpand);
        m_Expanded.SetActive(m_IsExpand);
    }

    private void UpdateCommon()
    {
        CustomIconLoader.Instance.requestCustomIcon(m_PlayerIcon, m_UserData.PortraitIconPath, m_UserData.Icon, false);
        LordTitlePayload.Instance.ApplyUserAvator(m_PlayerIcon, m_UserData.LordTitle, 1);

        m_Ranking.text = m_Rank.ToString();
        m_PlayerName.text = m_UserData.userName;
        m_TroopCount.text = GetInjuredTroopCount().ToString();
    }

    /// <summary>
    /// Sums total across all units, and an empty dictionary gives 0. For example, units with 120
    /// and 35 wounded give 155.
    /// </summary>
    private long GetInjuredTroopCount()
    {
        long count = 0;
        var e = m_InjuredTroops.GetEnumerator();
        while (e.MoveNext())
        {
            count += e.Current.Value.total;
        }

        return count;
    }

    private void UpdateTroops()
    {
        // Unit rows are built only when none exist yet; later calls reuse them.
        InitOnce();

        // refresh sort now
        m_Grid.sorting = UIGrid.Sorting.Custom;
        m_Grid.onCustomSort = Compare;
        m_Grid.onReposition = OnGridPosition;
        // Reposition invokes onReposition, which starts OnGridPosition and then the chained table
        // and owner layout.
        m_Grid.Reposition();
    }

    /// <summary>
    /// Sort order for the grid. Units with no config record go last. Higher Troop_Tier comes first:
    /// x at tier 3 against y at tier 1 returns -1, so tier 3 sorts ahead. Within the same tier,
    /// Priority decides in ascending order.
    /// </summary>
    private static int Compare(Transform x, Transform y)
    {
        var xWounded = x.gameObject.GetComponent<AllianceHospitalWoundedRenderer>();
        var yWounded = y.gameObject.GetComponent<AllianceHospitalWoundedRenderer>();

        var xInfo = xWounded.Unit;
        var yInfo = yWounded.Unit;

        if (xInfo == null || yInfo == null)
        {
            return (xInfo == null ? 1 : 0) - (yInfo == null ? 1 : 0);
        }

        if (xInfo.Troop_Tier == yInfo.Troop_Tier)
        {
            return xInfo.Priority.CompareTo(yInfo.Priority);
        }
        else
        {
            return (xInfo.Troop_Tier < yInfo.Troop_Tier) ? 1 : -1;
        }
    }

    private void OnGridPosition()
    {
        m_Table.onReposition = OnTablePosition;
        m_Table.Reposition();
    }

    private void OnTablePosition()
    {
        if (m_OnChanged != null)
        {
            m_OnChanged();
        }
    }

    private void InitOnce()
    {
        if (m_WoundedList.Count > 0)
        {
            return;
        } 

        var e = m_InjuredTroops.GetEnumerator();
        while (e.MoveNext())
        {
            var troopObj = GameObject.Instantiate(m_UnitPrefab) as GameObject;
            troopObj.SetActive(true);
            troopObj.transform.parent = m_Grid.transform;
            troopObj.transform.localScale = Vector3.one;
            var troopRender = troopObj.GetComponent<AllianceHospitalWoundedRenderer>();
            troopRender.SetData(e.Current.Key, e.Current.Value);

            m_WoundedList.Add(troopRender);
        }
    }
}
