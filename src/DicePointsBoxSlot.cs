/*
 * Draws one points box: its reward icons, threshold text and exchange button, and it lets the
 * player pick one reward while the box is active. The exchange request sends the box level and a
 * one-based choice. On success the slot raises OnExchangReward with the chosen reward's item and
 * count so the owning popup can refresh. SetData must run before Start, because Start reads the
 * box threshold.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class DicePointsBoxSlot : MonoBehaviour
{
    public delegate void OnExchangRewardHandler(long itemID, int count);

    //UI
    public UILabel BoxDescribe;
    public DiceRewardRender[] UIRewards;
    public UIButton button;
    public UILabel buttonDesc;

    public event OnExchangRewardHandler OnExchangReward;

    //Data

    private int _selectIndex = -1;
    private DicePointsBox _boxData;
    #region UI

    void Start()
    {
        // Each renderer learns its index so its click reports which reward was picked.
        for (int i = 0; i < UIRewards.Length; i++)
        {
            UIRewards[i].Index = i;
            UIRewards[i].OnRewardClickHandler += onRewardClick;
        }
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("0", Utils.FormatThousands(_boxData.Score.ToString()));
        BoxDescribe.text = I2.Loc.ScriptLocalization.GetWithPara("tavern_dice_choose_reward_tip", param);
        
        UpdateUI();
    }
    
    #endregion

    #region Data

    public void UpdateData(DicePointsBox box)
    {
        _boxData.SelectedIndex = box.SelectedIndex;
    }
    
    #endregion

    public void UpdateUI()
    {
        updateButtonState();
        updateRewardsState();
    }

    public void SetData(DicePointsBox box)
    {
        _boxData = box;
        if (box.Rewards == null) { return; }
        // Fills the renderer at each reward's position; a reward whose item is not found in
        // DB_Items leaves its renderer unfilled.
        var _rewards =  box.Rewards;
        int i = 0;
        foreach (var item in _rewards)
        {
            var itemInfo = ConfigManager.inst.DB_Items.GetItem(item.internalID);
            if(itemInfo == null)
            {
                i += 1;
                continue;
            }
            var reward = UIRewards[i];
            reward.icon.SetData(item.internalID);
            reward.desc.text = item.value.ToString();
            reward.gameObject.SetActive(true);
            i += 1;
        }
    }
    
    public void OnExchangeButtonClick()
    {
        // With nothing picked, a toast asks the player to choose and no request is sent.
        if (_selectIndex == -1)
        {
            var msg = I2.Loc.ScriptLocalization.Get("tavern_dice_choose_reward_title");
            UIManager.inst.toast.Show(msg, null, 1f, false);
            return;
        }
        // The server takes a one-based choice, so pick 0 is sent as 1.
        DicePayload.Instance.ExchangeDiceReward(_boxData.Level, _selectIndex + 1, (succ, ret) => 
        {
            if (succ)
            {
                if (OnExchangReward != null)
                {
                    var reward = _boxData.Rewards[_selectIndex];
                    OnExchangReward(reward.internalID, reward.value);
                }
            }
        });
    }

    //Private

    private void onRewardClick(int index)
    {
        // Picking is allowed only while the box is active; disabled and opened boxes ignore
        // clicks.
        if (_boxData.State != DicePointsBox.BoxState.active) return;

        _selectIndex = index;
        // Overlays are cleared first because SetState only turns one on.
        clearRewardsState();
        UIRewards[index].SetState(DiceRewardRender.State.selected);
    }

    /// <summary>
    /// Disabled boxes keep a greyed-out button; opened boxes swap the button for the description
    /// label.
    /// </summary>
    void updateButtonState()
    {
        buttonDesc.gameObject.SetActive(false);
        button.gameObject.SetActive(true);
        button.isEnabled = true;
        if(_boxData.State == DicePointsBox.BoxState.disabled)
        {
            button.isEnabled = false;
        }
        else if(_boxData.State == DicePointsBox.BoxState.opened)
        {
            button.gameObject.SetActive(false);
            buttonDesc.gameObject.SetActive(true);
        }
    }

    void updateRewardsState()
    {
        clearRewardsState();
        // SelectedIndex is one-based, so 2 marks UIRewards[1] as gotten, and 0 leaves every
        // overlay off.
        if (_boxData.SelectedIndex == 0) return;

        UIRewards[_boxData.SelectedIndex - 1].SetState(DiceRewardRender.State.gotten);
    }

    void clearRewardsState()
    {
        foreach (var item in UIRewards)
        {
            item.ClearState();
        }
    }

}
