/*
 * Shows the kingdom treasury from a Hashtable passed in through Parameter: the kingdom coin total
 * in a label and one pooled row per stored resource in a grid. OnShow takes the data, initializes
 * the pool with the prefab and root, then builds the rows; OnHide returns every row to the pool.
 * The two record buttons pass the assign_log or tax_log array from the same data to
 * KingdomTreasuryRecordPopup.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UI;
using DB;

public class KingdomTreasuryPopup : Popup
{
    public UILabel kingdomSilverAmount;
    public UITexture kingdomTreasuryFrame;
    public UIScrollView scrollView;
    public UIGrid grid;

    public GameObject itemPrefab;
    public GameObject itemRoot;

    public class Parameter : Popup.PopupParameter
    {
        /// <summary>
        /// Read for kingdom_coin, a resource table, and the assign_log and tax_log arrays.
        /// </summary>
        public Hashtable kingdomTreasuryData = null;
    }

    private Hashtable _kingdomTreasuryData = null;

    /// <summary>
    /// Keyed by creation order 0, 1, 2 and so on, so ClearData can reach every live row.
    /// </summary>
    private Dictionary<int, KingdomTreasuryItemRenderer> _itemDict = new Dictionary<int, KingdomTreasuryItemRenderer>();

    private GameObjectPool _itemPool = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter param = orgParam as Parameter;
        if (param != null)
        {
            _kingdomTreasuryData = param.kingdomTreasuryData;
        }

        _itemPool.Initialize(itemPrefab, itemRoot);

        ShowKingdomTreasury();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        ClearData();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnViewAllotBtnPressed()
    {
        // A null treasury, or a missing key (for which the Hashtable indexer returns null), passes
        // null, and the record popup then shows its no-record node.
        UIManager.inst.OpenPopup("Wonder/KingdomTreasuryRecordPopup", new KingdomTreasuryRecordPopup.Parameter() {
            recordType = "assign_log",
            recordData = _kingdomTreasuryData != null ? _kingdomTreasuryData["assign_log"] as ArrayList : null,
        });
    }

    public void OnViewTollageBtnPressed()
    {
        UIManager.inst.OpenPopup("Wonder/KingdomTreasuryRecordPopup", new KingdomTreasuryRecordPopup.Parameter()
        {
            recordType = "tax_log",
            recordData = _kingdomTreasuryData != null ? _kingdomTreasuryData["tax_log"] as ArrayList : null,
        });
    }

    private void ShowKingdomTreasury()
    {
        BuilderFactory.Instance.HandyBuild(kingdomTreasuryFrame, "Texture/GUI_Textures/treasury_top_banner", null);

        // Earlier rows go back to the pool before rebuilding, so showing again does not stack
        // duplicates.
        ClearData();

        long kingdomSilverAmountValue = 0L;

        if (_kingdomTreasuryData != null)
        {
            DatabaseTools.UpdateData(_kingdomTreasuryData, "kingdom_coin", ref kingdomSilverAmountValue);

            Hashtable resourceData = _kingdomTreasuryData["resource"] as Hashtable;

            // Every value starts at 0, so with no resource table all four rows still show 0.
            long foodValue = 0L;
            long woodValue = 0L;
            long oreValue = 0L;
            long silverValue = 0L;
            long steelvalue = 0L;

            if (resourceData != null)
            {
                DatabaseTools.UpdateData(resourceData, "food", ref foodValue);
                DatabaseTools.UpdateData(resourceData, "wood", ref woodValue);
                DatabaseTools.UpdateData(resourceData, "ore", ref oreValue);
                DatabaseTools.UpdateData(resourceData, "silver", ref silverValue);
                DatabaseTools.UpdateData(resourceData, "steel", ref steelvalue);
            }

            Dictionary<string, long> resourceDataDict = new Dictionary<string, long>();
            resourceDataDict.Add("food", foodValue);
            resourceDataDict.Add("wood", woodValue);
            resourceDataDict.Add("ore", oreValue);
            resourceDataDict.Add("silver", silverValue);

            int itemCount = 0;
            foreach (string resType in resourceDataDict.Keys)
            {
                // Zero amounts get a row and only negative ones are skipped, whereas record rows
                // show only positive amounts.
                if (resourceDataDict[resType] >= 0)
                {
                    KingdomTreasuryItemRenderer itemRenderer = CreateItemRenderer(resType, resourceDataDict[resType]);
                    _itemDict.Add(itemCount++, itemRenderer);
                }
            }
        }

        // Set even when no data came in, in which case it shows 0.
        kingdomSilverAmount.text = Utils.FormatThousands(kingdomSilverAmountValue.ToString());

        Reposition();
    }

    private void ClearData()
    {
        foreach (var kvp in _itemDict)
        {
            GameObject go = kvp.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition()
    {
        grid.repositionNow = true;
        grid.Reposition();
        scrollView.ResetPosition();
        // Turning the scroll view object off and on after the reset runs OnDisable and OnEnable on
        // its components with the new layout in place.
        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
    }

    private KingdomTreasuryItemRenderer CreateItemRenderer(string resType, long resAmount)
    {
        GameObject newGo = _itemPool.AddChild(grid.gameObject);
        newGo.SetActive(true);

        KingdomTreasuryItemRenderer itemRenderer = newGo.GetComponent<KingdomTreasuryItemRenderer>();
        itemRenderer.SetData(resType, resAmount);

        return itemRenderer;
    }
}
