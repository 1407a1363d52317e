/*
 * Lists every reward of a multi-item sign-in day. OnShow takes the list from its Parameter and
 * sorts it by numeric drop ID, and UpdateUI then instantiates one SignRewardItemRenderer per drop
 * under the grid, lays out the grid and resets scrolling. ClearData destroys those renderers on
 * hide and before each rebuild.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;

public class SignRewardPopup : Popup
{

    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;
    public GameObject m_ItemPrefab;


    List<DropMainData> m_Items;
    List<SignRewardItemRenderer> m_ItemList = new List<SignRewardItemRenderer>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter param = orgParam as Parameter;
        m_Items = param.items;
        // List.Sort reorders the passed list itself, so the caller's list changes order too.
        m_Items.Sort(OnCustomSort);
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ClearData();
    }

    void UpdateUI()
    {
        ClearData();
        int len = m_Items.Count;

        for(int i=0;i<len;i++)
        {
            DropMainData dropData = m_Items[i];

            GameObject itemObject = GameObject.Instantiate<GameObject>(m_ItemPrefab);
            itemObject.SetActive(true);
            // Assigning parent keeps world scale, so local scale is reset to one afterwards.
            itemObject.transform.parent = m_Grid.transform;
            itemObject.transform.localScale = Vector3.one;

            SignRewardItemRenderer itemRenderer = itemObject.GetComponent<SignRewardItemRenderer>();
            itemRenderer.SetData(dropData);
            m_ItemList.Add(itemRenderer);
        }
        m_Grid.Reposition();
        m_ScrollView.ResetPosition();
    }

    /// <summary>
    /// Ascending by ID read as an integer: IDs 12 and 3 give 12 − 3 = 9, so the 3 sorts first.
    /// </summary>
    int OnCustomSort(DropMainData x, DropMainData y)
    {
        int valueX = 0;
        int valueY = 1;
        DB.DatabaseTools.UpdateData(x.ID, ref valueX);
        DB.DatabaseTools.UpdateData(y.ID, ref valueY);
        return valueX - valueY;
    }

    void ClearData()
    {
        int len = m_ItemList.Count;
        for(int i=0;i<len;i++)
        {
            SignRewardItemRenderer sri = m_ItemList[i];
            // Destroy is deferred to the end of the frame, so unparenting first takes the row out
            // of the grid at once.
            sri.gameObject.transform.parent = null;
            Object.Destroy(sri.gameObject);
        }
        m_ItemList.Clear();
    }

    #region on button click
    public void OnClosePopupPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
    #endregion

    #region inner class

    public class Parameter : PopupParameter
    {
        public List<DropMainData> items;
    }

    #endregion
}
