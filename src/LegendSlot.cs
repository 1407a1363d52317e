/*
 * Shows one legend chosen by id, with a check mark, and reports clicks with that id through
 * onSlotClick.
 */
using DB;
using System;
using UnityEngine;

public class LegendSlot : MonoBehaviour
{
    [Serializable]
    protected class Panel
    {
        public LegendItem legend;
        public GameObject Checker;
    }

    [SerializeField]
    Panel panel;

    public Action<long> onSlotClick;

    private long _legendId = 0;
    public long legendId
    {
        get { return _legendId; }
        set
        {
            // Setting the same id again skips the redraw and leaves the check mark as it was.
            if (_legendId == value)
            {
                return;
            }
            _legendId = value;
            SetHeroInfo();
        }
    }

    private bool _isChecked = false;
    public bool isChecked
    {
        get { return _isChecked; }
        set
        {
            _isChecked = value;
            panel.Checker.SetActive(_isChecked);
        }
    }

    public void SetHeroInfo()
    {
        LegendData legendData = DBManager.inst.DB_Legend.GetLegend(legendId);
        LegendInfo heroInfo = ConfigManager.inst.DB_Legend.GetLegendInfo(legendData.LegendID);
        // When the legend has no config info, the display and check state are left untouched.
        // Otherwise the item is redrawn and the check is cleared.
        if (heroInfo == null)
            return;

        panel.legend.SetData(legendId);
        isChecked = false;
    }

    public void OnSlotClick()
    {
        if (onSlotClick != null)
        {
            onSlotClick(_legendId);
        }
    }
}
