#if ENABLE_RUNE || ENABLE_GEM

using UnityEngine;
using System.Collections.Generic;

public class GemHandbookContent : MonoBehaviour
                                
{
    public UIScrollView                 scrollView;
    public UITable                      table;
    public GameObject                   groupTemplete;
    private GemConstant.SlotType        slotType;
    private List<ConfigEquipmentGemInfo> dataList;
    private List<ConfigEquipmentGemInfo> gemHandbookDataList = new List<ConfigEquipmentGemInfo>();
    private List<GemCategoryGroupRender> groupRenderList = new List<GemCategoryGroupRender>();
    private List<EquipmentGemHandbookSortInfo> gemHandbookSortInfoList;
    private void UpdateUI()
    {
        ClearTable();
        ClearData();
        dataList = ConfigManager.inst.DB_EquipmentGem.GetDatasBySlotType(slotType);
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].handbookId != 0)
            {
                gemHandbookDataList.Add(dataList[i]);
            }
        }
        
        gemHandbookSortInfoList =  ConfigManager.inst.DB_GemHandbookSort.GetDatas(slotType);
        for (var i = 0; i < gemHandbookSortInfoList.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(this.table.gameObject, groupTemplete.gameObject);
            GemCategoryGroupRender gemGroupRender = obj.GetComponent<GemCategoryGroupRender>();
            NGUITools.SetActive(obj, true);
            gemGroupRender.OnItemSelected += this.HandleOnItemSelected;
            groupRenderList.Add(gemGroupRender);
            List<ConfigEquipmentGemInfo> subDataList= new List<ConfigEquipmentGemInfo>();
            for (int j = 0; j < gemHandbookDataList.Count; j++)
            {
                EquipmentGemHandbookInfo gemHandbookInfo =  ConfigManager.inst.DB_GemHandbook.Get(gemHandbookDataList[j].handbookId);
                if (gemHandbookInfo != null)
                {
                    long sortOrderId = 0;
                    DB.DatabaseTools.UpdateData(gemHandbookInfo.sortId, ref sortOrderId);
                    if (sortOrderId == gemHandbookSortInfoList[i].internalId)
                    {
                        subDataList.Add(gemHandbookDataList[j]);
                    }
                }
            }
            subDataList.Sort(this.Compare);
            GemCategoryGroupRender.Parameter parameter = new GemCategoryGroupRender.Parameter();
            parameter.groupName = gemHandbookSortInfoList[i].LocName;
            parameter.dataList = subDataList ;
            gemGroupRender.FeedData(parameter);
        }
        groupRenderList[0].SetFirstAsDefault();
        this.table.Reposition();             
        this.scrollView.ResetPosition();
    }
    
    private void HandleOnItemSelected(GemHandbookComponent obj)
    {
        for (int i = 0; i < this.groupRenderList.Count; i++)
        {
            List<GemHandbookComponent> gemList = this.groupRenderList[i].GetCompnents();
            for (int j = 0; j < gemList.Count; j++)
            {
                if (obj.gemConfigInfo.ID != gemList[j].gemConfigInfo.ID)
                {
                    gemList[j].Select = false;
                }
            }
        }
        
    }

    public void Show (GemConstant.SlotType slotType)
    {
        this.gameObject.SetActive(true);
        this.slotType = slotType;
        UpdateUI();
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
        ClearData();
    }

    private void ClearTable()
    {
        UIUtils.ClearTable(this.table);
    }

    private void ClearData()
    {
        if(dataList != null)
        {
            dataList.Clear();
            dataList = null;
        }
        if (gemHandbookDataList != null)
        {
            gemHandbookDataList.Clear();
        }
        if(gemHandbookSortInfoList != null)
        {
            gemHandbookSortInfoList.Clear();
            gemHandbookSortInfoList = null;
        }
        if (this.groupRenderList.Count > 0)
        {
            for (int i = 0; i < this.groupRenderList.Count ; i++)
            {
                this.groupRenderList[i].ClearData();
                this.groupRenderList[i].OnItemSelected -= this.HandleOnItemSelected;
                this.groupRenderList[i].gameObject.SetActive(false);
                this.groupRenderList[i].gameObject.transform.parent = null;
                GameObject.Destroy(this.groupRenderList[i].gameObject);
            }
            this.groupRenderList.Clear();
        }
    }

    private int Compare(ConfigEquipmentGemInfo a, ConfigEquipmentGemInfo b)
    {
        EquipmentGemHandbookInfo handbookA =ConfigManager.inst.DB_GemHandbook.Get(a.handbookId);
        if (handbookA == null)
        {
            D.error(string.Format("Can't get EquipmentGemHandbookInfo with id: {0}", a.handbookId));
        }
        EquipmentGemHandbookInfo handbookB = ConfigManager.inst.DB_GemHandbook.Get(b.handbookId);
        if (handbookB == null)
        {
            D.error(string.Format("Can't get EquipmentGemHandbookInfo with id: {0}",b.handbookId));
        }
        return System.Math.Sign(handbookA.priority - handbookB.priority);
    }
}

#endif
