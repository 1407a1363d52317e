#if ENABLE_RUNE || ENABLE_GEM

using UnityEngine;
using System.Collections.Generic;
using DB;

public class GemContent : MonoBehaviour
{
    public GameObject empty;
    public UIGrid grid;
    public EquipmentGemComponent template;
    public UIScrollView scrollView;
    public GemInfoContent gemInfo;
    public UILabel lblAmount;

    private List<EquipmentGemComponent> widgetList;
    private List<GemData> dataList;
    private EquipmentGemComponent current;
    private long currentSelectInfoID;
    private GemConstant.SlotType slotType;

    private bool isDirty = false;

    private GemConstant.SlotType ToSlotType(BagType bagType)
    {
        GemConstant.SlotType slotType = GemConstant.SlotType.lord;
        switch (bagType)
        {
            case BagType.Hero:
                slotType = GemConstant.SlotType.lord;
                break;
            case BagType.DragonKnight:
                slotType = GemConstant.SlotType.dragon_knight;
                break;
        }

        return slotType;
    }

    private void OnEnable()
    {
        DBManager.inst.DB_Gems.onDataChanged += OnGemDataChanged;
        DBManager.inst.DB_Gems.onDataRemove += OnGemDataChanged;
    }

    private void OnDisable()
    {
        if (GameEngine.IsAvailable)
        {
            DBManager.inst.DB_Gems.onDataChanged -= OnGemDataChanged;
            DBManager.inst.DB_Gems.onDataRemove -= OnGemDataChanged;
        }
    }

    private void OnGemDataChanged(long uid, long gemId)
    {
        isDirty = true;
    }

    private void Update()
    {
        if (isDirty)
        {
            UpdateUI();
            isDirty = false;
        }
    }
    
    public void Init(BagType bagType, long selectedGemId)
    {
        slotType = ToSlotType(bagType);
        if (selectedGemId != -1)
        {
            currentSelectInfoID = selectedGemId;
        }
        UpdateUI();
    }

    private int SortMethod(GemData x, GemData y)
    {
        if (x.GemType != y.GemType)
        {
            int xOrder = x.GemType == GemConstant.GemType.undefined ? 99 : (int)x.GemType;
            int yOrder = y.GemType == GemConstant.GemType.undefined ? 99 : (int)y.GemType;
            return xOrder.CompareTo(yOrder);
        }
        
        if (x.Level != y.Level)
        {
            return -x.Level.CompareTo(y.Level);
        }

        if (x.ConfigId == y.ConfigId)
        {
            return x.ID.CompareTo(y.ID);
        }
        return x.ConfigId.CompareTo(y.ConfigId);
    }

    private void UpdateUI()
    {
        current = null;
        dataList = DBManager.inst.DB_Gems.GetGemsBySlotType(slotType);
        dataList.Sort(SortMethod);
        empty.SetActive(dataList.Count == 0);
        List<GemDataWrapper> wrapperList = GemManager.Instance.GetGemDataWrapper(dataList);


        if (widgetList == null)
        {
            widgetList = new List<EquipmentGemComponent>();
        }
        else
        {
            for (int i = 0; i < widgetList.Count; ++i)
            {
                EquipmentGemComponent item = widgetList[i];
                NGUITools.SetActive(item.gameObject, false);
            }
        }

        for (int i = 0, count = wrapperList.Count; i < count; ++i)
        {
            EquipmentGemComponent widget;
            if (i < widgetList.Count)
            {
                widget = widgetList[i];
            }
            else
            {
                GameObject item = NGUITools.AddChild(grid.gameObject, template.gameObject);
                widget = item.GetComponent<EquipmentGemComponent>();
                widget.OnSelectedHandler = OnSelectedHandler;
                widgetList.Add(widget);
            }

            NGUITools.SetActive(widget.gameObject, true);
            widget.FeedData(new EquipmentGemComponentData(wrapperList[i]));

            if (widget.gemDataWrapper.GemData.ID == currentSelectInfoID)
            {
                this.current = widget;
                current.Select = true;
            }
        }

        lblAmount.text = string.Format("{0}/{1}",
            DBManager.inst.DB_Gems.GetSocketableGemCount(slotType),
            GemManager.Instance.GetGemBagCapacity()); ;
        if (current == null && widgetList.Count > 0 && wrapperList.Count > 0)
        {
            current = widgetList[0];
            current.Select = true;
            currentSelectInfoID = current.gemDataWrapper.GemData.ID;
        }

        if (current == null)
        {
            gemInfo.gameObject.SetActive(false);
        }
        else
        {
            gemInfo.gameObject.SetActive(true);
            gemInfo.showInfo(current);
        }
        scrollView.ResetPosition();
        grid.repositionNow = true;
    }

    public void Dispose()
    {
    }

    private void OnSelectedHandler(EquipmentGemComponent selected)
    {
        if( (current != null) && (current.gemDataWrapper.GemData.ID != selected.gemDataWrapper.GemData.ID) )
        {
            currentSelectInfoID = selected.gemDataWrapper.GemData.ID;
            current.Select = false;
            current = selected;
            current.Select = true;
            gemInfo.gameObject.SetActive(true);
            gemInfo.showInfo(current);
        }
    }

    public void OnEatGemsClicked()
    {
        EquipmentGemRefineDlg.Parameter parameter = new EquipmentGemRefineDlg.Parameter()
        {
            gemId = currentSelectInfoID,
            slotType = slotType
        };
        UI.UIManager.inst.OpenDlg("Gem/EquipmentGemRefineDlg", parameter, true, true, true);
    }
}

#endif
