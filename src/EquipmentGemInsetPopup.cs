/*
 * Lists the player's gems that are not inlaid and fit one equipment socket, and embeds the chosen
 * one. OnOpen reads the Parameter and picks dragon-knight or ordinary texts. UpdateUI then
 * destroys earlier slots, clones the slot template for each fitting gem and sorts the grid. Slots
 * report selection through OnGemSelected. OnEmbedGemPressed sends that gem and, once the reply
 * succeeds, runs the caller's callback and closes.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class EquipmentGemInsetPopup : Popup 
{
    public GameObject m_GemItemSlot;
    public GameObject m_NoGemItem;

    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;
    public UILabel title;
    public UILabel tip;
    public UILabel emptyTip;

    public HelpBtnComponent bt;

    public class Parameter : PopupParameter
    {
        public GemConstant.SlotType slotType;
        public GemConstant.GemType gemType;
        public int slotIndex;

        public InventoryItemData inventoryData;

        public System.Action callback;
    }

    private Parameter m_Parameter;
    private List<GemItemSlot> m_ItemList = new List<GemItemSlot>();
    /// <summary>
    /// The last slot that reported a selection; it may since have been deselected, hence the
    /// Selected check when embedding.
    /// </summary>
    private GemItemSlot m_CurrentSelection;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        m_Parameter = orgParam as Parameter;

        string toplabel = "forge_armory_gemstone_socket_subtitle";
        string bottomLabel = "toast_forge_gemstone_select_gemstone";
        string emptyLabel = "forge_armory_no_suitable_gemstones_description";

        if (m_Parameter.slotType == GemConstant.SlotType.dragon_knight)
        {
            toplabel = "forge_armory_dk_runestone_socket_subtitle";
            bottomLabel = "toast_forge_dk_runestone_select_gemstone";
            emptyLabel = "forge_armory_dk_no_suitable_runestones_description";
            bt.ID = "help_forge_dk_embed_runestone";
        }

        title.text = Utils.XLAT(toplabel);
        tip.text = Utils.XLAT(bottomLabel);
        emptyTip.text = Utils.XLAT(emptyLabel);
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }

    public void OnClosePressed()
    {
        ClearData();
        UIManager.inst.ClosePopup(ID);
    }

    public void OnEmbedGemPressed()
    {
        if (m_CurrentSelection != null && m_CurrentSelection.Selected)
        {
            GemManager.Instance.Embed(m_CurrentSelection.GemData, m_Parameter.inventoryData, m_Parameter.slotIndex,
                delegate(bool ret, object data)
            {
                if (ret)
                {
                    if (m_Parameter.callback != null)
                    {
                        m_Parameter.callback();
                    }
                    OnClosePressed();
                    AudioManager.Instance.StopAndPlaySound("sfx_city_gemstone_embed");
                }
            });
        }
        else
        {
            // With no live selection nothing is sent; a toast asks for a choice, with its own text
            // for dragon-knight slots.
            string toplabel = "toast_forge_gemstone_select_gemstone";

            if (m_Parameter.slotType == GemConstant.SlotType.dragon_knight)
            {
                toplabel = "toast_forge_armory_dk_select_gemstone";
            }
            UIManager.inst.toast.Show(Utils.XLAT(toplabel), null);
        }
    }



    /// <summary>
    /// Slots are hidden and detached before Destroy because Unity removes objects only at the end
    /// of the frame; detaching lets a Reposition in the same frame lay out only the new slots.
    /// </summary>
    private void ClearData()
    {
        foreach (GemItemSlot item in m_ItemList)
        {
            item.gameObject.SetActive(false);
            item.transform.parent = null;
            Destroy(item.gameObject);
        }

        m_ItemList.Clear();
    }

    private void UpdateUI()
    {
        ClearData();

        List<GemData> data = DBManager.inst.DB_Gems.GetGemsBySlotType(m_Parameter.slotType);
        for (int i=0; i<data.Count; i++)
        {
            GemData gemData = data[i];
            // Keeps gems of the requested gem type that are not already inlaid; the list is
            // already limited to this slot type.
            if (gemData.GemType == m_Parameter.gemType && gemData.Inlaid == false)
            {
                GameObject gemSlotObj = GameObject.Instantiate(m_GemItemSlot) as GameObject;
                gemSlotObj.SetActive(true);
                // Parenting keeps the clone's world transform, so local position, rotation and
                // scale are reset to fit the grid.
                gemSlotObj.transform.parent = m_Grid.transform;
                gemSlotObj.transform.localPosition = Vector3.zero;
                gemSlotObj.transform.localRotation = Quaternion.identity;
                gemSlotObj.transform.localScale = Vector3.one;

                GemItemSlot gemSlot = gemSlotObj.GetComponent<GemItemSlot>();
                gemSlot.SetData(gemData, OnGemSelected);
                m_ItemList.Add(gemSlot);
            }
        }
        m_NoGemItem.SetActive(m_ItemList.Count == 0);

        m_Grid.sorting = UIGrid.Sorting.Custom;
        m_Grid.onCustomSort = Comparison;
        m_Grid.Reposition();
        m_ScrollView.ResetPosition();
    }

    /// <summary>
    /// Sorts higher levels first, then ascending internalId. Example: A at level 3 and B at level 5
    /// give 5 - 3 = 2, so B goes first; two level-4 gems with ids 10 and 12 give -2, so id 10 goes
    /// first.
    /// </summary>
    private static int Comparison(Transform x, Transform y)
    {
        GemItemSlot gemA = x.GetComponent<GemItemSlot>();
        GemItemSlot gemB = y.GetComponent<GemItemSlot>();
        int levelDelta = gemB.GemConfig.level - gemA.GemConfig.level;
        if (levelDelta != 0)
        {
            return levelDelta;
        }

        return (int)(gemA.GemConfig.internalId - gemB.GemConfig.internalId);
    }

    private void OnGemSelected(GemItemSlot gemData)
    {
        m_CurrentSelection = gemData;
    }
}
