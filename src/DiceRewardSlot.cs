/*
 * Shows one reward on the dice board, either an item with a count or a score amount, and opens a
 * tip on press or click. Score rewards use a custom tip with a fixed frame texture and localized
 * points text, while item rewards use the standard item tip by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiceRewardSlot : MonoBehaviour
{
    [SerializeField]
    ItemIconRenderer _itemIconRenderer;
    [SerializeField]
    UILabel _labelRewardCount;
    [SerializeField]
    UILabel _labelRewardScore;

    DiceData.RewardData _diceRewardData;

    public void SetData(DiceData.RewardData diceRewardData)
    {
        _diceRewardData = diceRewardData;

        UpdateUI();
    }

    /// <summary>
    /// Pressing schedules a delayed tip and OnItemRelease stops it, while OnItemClick shows the tip
    /// at once.
    /// </summary>
    public void OnItemPress()
    {
        if (_diceRewardData == null) { return; }

        if (_diceRewardData.IsRewardScore)
        {
            Utils.DelayShowCustomTip(new ItemTipCustomInfo.ItemTipData(_diceRewardData.Amount.ToString(), GetScore(), string.Empty, string.Empty, "Texture/ItemIcons/dice_score_frame"), transform);
        }
        else
        {
            Utils.DelayShowTip(_diceRewardData.ItemId, transform);
        }
    }

    public void OnItemRelease()
    {
        Utils.StopShowItemTip();
    }

    public void OnItemClick()
    {
        if (_diceRewardData == null) { return; }

        if (_diceRewardData.IsRewardScore)
        {
            Utils.ShowCustomItemTip(new ItemTipCustomInfo.ItemTipData(_diceRewardData.Amount.ToString(), GetScore(), string.Empty, string.Empty, "Texture/ItemIcons/dice_score_frame"), transform);
        }
        else
        {
            Utils.ShowItemTip(_diceRewardData.ItemId, transform);
        }
    }

    /// <summary>
    /// Returns the localized points text, so Amount 30 fills the "0" placeholder with 30; non-score
    /// rewards get an empty string.
    /// </summary>
    private string GetScore()
    {
        if (_diceRewardData != null && _diceRewardData.IsRewardScore)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("0", _diceRewardData.Amount.ToString());
            return I2.Loc.ScriptLocalization.GetWithPara("id_points_num", param);
        }
        return string.Empty;
    }

    private void UpdateUI()
    {
        if (_diceRewardData == null) { return; }

        // Score rewards show the amount in the score label and hide the count label's parent; item
        // rewards clear the score label and show the count instead.
        if (_diceRewardData.IsRewardScore)
        {
            _labelRewardScore.text = _diceRewardData.Amount.ToString();
        }
        else
        {
            _labelRewardScore.text = string.Empty;
            _labelRewardCount.text = _diceRewardData.Amount.ToString();
        }

        NGUITools.SetActive(_labelRewardCount.transform.parent.gameObject, !_diceRewardData.IsRewardScore);
        // A zero or negative ItemId leaves the icon untouched.
        if (_diceRewardData.ItemId > 0)
        {
            _itemIconRenderer.SetData(_diceRewardData.ItemId);
        }
    }
}
