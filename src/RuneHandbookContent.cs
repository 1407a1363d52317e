/*
 * Lists the handbook gems for a slot type: only max-level configs that have a defined gem type and
 * a nonzero handbookId, ordered by handbook priority. The selected gem's details go to
 * gemDetailedInfoRender. Show runs the steps in order: InitData first clears earlier widgets and
 * lists, then filters and sorts the config rows. UpdateUI then creates one GemHandbookComponent
 * per row and selects the first. Each component's selection delegate points back to
 * OnSelectedHandler. ClearData, run by Hide and by each Show, removes those delegates and destroys
 * the widgets.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuneHandbookContent : MonoBehaviour
{
    public UIScrollView                 scrollView;
    public UIGrid                       grid;
    public GameObject                   gemTemplete;
    public GemDetailedInfoRender        gemDetailedInfoRender;

    private GemConstant.SlotType slotType;
    private List<ConfigEquipmentGemInfo> initDataList;
    private List<ConfigEquipmentGemInfo> fullLevelDataList = new List<ConfigEquipmentGemInfo>();
    private List<GemHandbookComponent> componentList = new List<GemHandbookComponent>();
    private GemHandbookComponent current;

    public void Show (GemConstant.SlotType slotType)
    {
        this.gameObject.SetActive(true);
        this.slotType = slotType;
        InitData();
        UpdateUI();
    }

    private void InitData()
    {
        ClearData();
        initDataList = ConfigManager.inst.DB_EquipmentGem.GetDatasBySlotType(slotType);
        for (int i = 0; i < initDataList.Count; i++)
        {
            long gemID = initDataList[i].internalId;          
            // The config row's internalId is what IsGemMaxLevel is given.
            if (GemManager.Instance.IsGemMaxLevel(gemID)
                && initDataList[i].gemType != GemConstant.GemType.undefined
                && initDataList[i].handbookId != 0)
            {
                fullLevelDataList.Add(initDataList[i]);
            }
        }
        fullLevelDataList.Sort(this.Compare);
        
    }

    private void UpdateUI()
    {        
        for (int i = 0; i < fullLevelDataList.Count; i++)
        {
            GameObject item = NGUITools.AddChild(this.grid.gameObject, gemTemplete.gameObject);            
            NGUITools.SetActive(item, true);
            GemHandbookComponent component = item.GetComponent<GemHandbookComponent>();
            // Subscribed with +=, so ClearData must unsubscribe with -= before the component is
            // destroyed.
            component.OnSelectedHandler += OnSelectedHandler;
            component.FeedData(fullLevelDataList[i]);
            componentList.Add(component);
        }
        // The first entry, which has the lowest handbook priority, is the default. Passing current
        // itself takes the else branch, which only turns on its highlight.
        this.current = componentList[0];
        OnSelectedHandler(this.current);
    }

    private void OnSelectedHandler(GemHandbookComponent selected)
    {
        // Widgets are told apart by config ID, not by object reference.
        if (this.current.gemConfigInfo.ID != selected.gemConfigInfo.ID)
        {
            this.current.Select = false;
            this.current = selected;
            this.current.Select = true;
        }
        else
        {
            this.current.Select = true;
        }
        // The detail panel is refreshed on every call, even when the same entry is clicked again.
        this.gemDetailedInfoRender.gameObject.SetActive(true);
        this.gemDetailedInfoRender.Show(this.current);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        ClearData();
    }

    private int Compare(ConfigEquipmentGemInfo a, ConfigEquipmentGemInfo b)
    {
        EquipmentGemHandbookInfo handbookA = ConfigManager.inst.DB_GemHandbook.Get(a.handbookId);
        if (handbookA == null)
        {
            D.error(string.Format("Can't get EquipmentGemHandbookInfo with id: {0}", a.handbookId));
        }
        EquipmentGemHandbookInfo handbookB = ConfigManager.inst.DB_GemHandbook.Get(b.handbookId);
        if (handbookB == null)
        {
            D.error(string.Format("Can't get EquipmentGemHandbookInfo with id: {0}", b.handbookId));
        }
        // Math.Sign reduces the difference to -1, 0 or 1; priorities 5 and 2 give 1, so a sorts
        // after b.
        return System.Math.Sign(handbookA.priority - handbookB.priority);
    }

    private void ClearData()
    {
        for (int i = 0; i < this.componentList.Count; i++)
        {
            this.componentList[i].OnSelectedHandler -= OnSelectedHandler;
            this.componentList[i].gameObject.SetActive(false);
            // Destroy only takes effect at the end of the frame, so the object is deactivated and
            // unparented first to take it out of the grid at once.
            this.componentList[i].gameObject.transform.parent = null;
            GameObject.Destroy(this.componentList[i].gameObject);
        }
        this.componentList.Clear();
        for (int i = 0; i < this.fullLevelDataList.Count; i++)
        {
            this.fullLevelDataList.Clear();
        }
        if (this.initDataList != null)
        {
            this.initDataList.Clear();
            this.initDataList = null;
        }
    }
}
