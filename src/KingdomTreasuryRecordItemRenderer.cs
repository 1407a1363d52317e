/*
 * Renders one treasury record: a localized sentence with the record's date and parties, a grid of
 * pooled resource rows for the amounts it moved, and a background frame resized to fit. SetData
 * must run first, because it saves the frame's current position and height as the baseline and
 * initializes the pool before UpdateUI. UpdateUI builds the resource rows before measuring, since
 * the frame height depends on how many rows exist and on the bounds they cover.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using I2.Loc;
using DB;

public class KingdomTreasuryRecordItemRenderer : MonoBehaviour
{
    public UILabel recordDesc;
    public UISprite recordFrame;
    public UIGrid grid;
    public GameObject itemPrefab;
    public GameObject itemRoot;

    private string _recordType;
    private long _recordTime;
    private Hashtable _recordData = null;

    /// <summary>
    /// Baseline saved in SetData; each resize moves the frame relative to these values.
    /// </summary>
    private Vector3 _recordFramePosition;
    private int _recordFrameHeight = 0;

    private Dictionary<int, KingdomTreasuryItemRenderer> _itemDict = new Dictionary<int, KingdomTreasuryItemRenderer>();
    private GameObjectPool _itemPool = new GameObjectPool();

    public void SetData(string recordType, long recordTime, Hashtable recordData)
    {
        _recordType = recordType;
        _recordTime = recordTime;
        _recordData = recordData;

        _recordFramePosition = recordFrame.transform.localPosition;
        _recordFrameHeight = recordFrame.height;

        _itemPool.Initialize(itemPrefab, itemRoot);

        UpdateUI();
    }

    private void ShowSubRecordContent()
    {
        ClearData();

        // Without a resource table no rows are made, and the frame takes the no-row sizing in
        // UpdateUI.
        Hashtable resourceData = _recordData["resource"] as Hashtable;

        if (resourceData != null)
        {
            long foodValue = 0L;
            long woodValue = 0L;
            long oreValue = 0L;
            long silverValue = 0L;
            long steelvalue = 0L;

            DatabaseTools.UpdateData(resourceData, "food", ref foodValue);
            DatabaseTools.UpdateData(resourceData, "wood", ref woodValue);
            DatabaseTools.UpdateData(resourceData, "ore", ref oreValue);
            DatabaseTools.UpdateData(resourceData, "silver", ref silverValue);
            DatabaseTools.UpdateData(resourceData, "steel", ref steelvalue);

            Dictionary<string, long> resourceDataDict = new Dictionary<string, long>();
            resourceDataDict.Add("food", foodValue);
            resourceDataDict.Add("wood", woodValue);
            resourceDataDict.Add("ore", oreValue);
            resourceDataDict.Add("silver", silverValue);

            int itemCount = 0;
            foreach (string resType in resourceDataDict.Keys)
            {
                // Only positive amounts get a row, so a record that moved only food shows a single
                // food row.
                if (resourceDataDict[resType] > 0)
                {
                    KingdomTreasuryItemRenderer itemRenderer = CreateItemRenderer(resType, resourceDataDict[resType]);
                    _itemDict.Add(itemCount++, itemRenderer);
                }
            }
        }

        Reposition();
    }

    private void UpdateUI()
    {
        // A null record leaves the text, rows and frame untouched.
        if (_recordData == null)
        {
            return;
        }

        string logDesc = string.Empty;
        Dictionary<string, string> descParams = new Dictionary<string, string>();
        // Placeholder "0" is the record date, with "-" between its parts.
        descParams.Add("0", Utils.FormatTimeYYYYMMDD(_recordTime, "-"));
        
        // Any type other than assign_log is rendered as a tax record.
        if (_recordType == "assign_log")
        {//分配记录
            logDesc = "throne_treasury_distribution_history_description";

            string kingName = string.Empty;
            string targetKingName = string.Empty;

            DatabaseTools.UpdateData(_recordData, "king", ref kingName);
            DatabaseTools.UpdateData(_recordData, "target", ref targetKingName);

            // Distribution placeholders: "1" is the king and "2" the target king.
            descParams.Add("1", kingName);
            descParams.Add("2", targetKingName);
        }
        else
        {//征税记录
            logDesc = "throne_treasury_tax_history_description";

            string kingdomName = string.Empty;
            string targetKingdomName = string.Empty;
            long kingdomId = -1L;
            long targetKingdomId = -1L;

            DatabaseTools.UpdateData(_recordData, "kingdom_name", ref kingdomName);
            DatabaseTools.UpdateData(_recordData, "target_kingdom_name", ref targetKingdomName);
            DatabaseTools.UpdateData(_recordData, "kingdom_id", ref kingdomId);
            DatabaseTools.UpdateData(_recordData, "target_kingdom_id", ref targetKingdomId);

            // Tax placeholders: "1" and "3" are the two kingdom names, falling back to the
            // localized id_kingdom text when empty. "2" and "4" are their ids, which start at -1.
            descParams.Add("1", (string.IsNullOrEmpty(kingdomName)) ? Utils.XLAT("id_kingdom") : kingdomName);
            descParams.Add("2", kingdomId.ToString());
            descParams.Add("3", (string.IsNullOrEmpty(targetKingdomName)) ? Utils.XLAT("id_kingdom") : targetKingdomName);
            descParams.Add("4", targetKingdomId.ToString());
        }

        ShowSubRecordContent();

        recordDesc.text = ScriptLocalization.GetWithPara(logDesc, descParams, true);

        float recordFrameRatio = 0.0f;
        float underFrameRatio = 1.0f;

        // Ratios by row count. With no rows, the record's own half-height is doubled and nothing
        // is added for the grid. One or two rows add 2.25 times the grid's half-height, and more
        // rows add 1.8 times. Example: own extents 50 and grid extents 40 with two rows give 50 +
        // 90 = 140.
        if (_itemDict.Count <= 0)
        {
            underFrameRatio = 2.0f;
        }
        else if (_itemDict.Count <= 2)
        {
            recordFrameRatio = 2.25f;
        }
        else
        {
            recordFrameRatio = 1.8f;
        }

        recordFrame.height = (int)(NGUIMath.CalculateRelativeWidgetBounds(base.transform).extents.y * underFrameRatio
            + NGUIMath.CalculateRelativeWidgetBounds(itemRoot.transform).extents.y * recordFrameRatio);

        // Example: a saved height of 100 and a new height of 140 give 40, so the frame moves to
        // the saved y minus 20. The division is integer, so a difference of 41 also moves it by
        // 20.
        int heightDiff = (int)(recordFrame.height - _recordFrameHeight);

        recordFrame.transform.localPosition = new Vector3(_recordFramePosition.x, _recordFramePosition.y - heightDiff / 2, _recordFramePosition.z);
    }

    private void ClearData()
    {
        // Each row is deactivated and handed back to the pool before the dictionary is emptied.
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
