/*
 * Popup for one reward chest on the progress bar, opened with a Parameter that carries the step
 * index. OnShow looks up that step's reward info and fills a table with slots. The table always
 * starts with the alliance prestige and sacrifice-crystal amounts, followed by one slot per item
 * reward. The description and collect button are then set from the step's unlocked, collected and
 * collectable state. Collecting sends a claim request with the player uid and step id; on success
 * the popup plays the collect effect and closes. Slots come from a pool and are released on hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;

public class ValhallaAllianceCelebrationRewardPopup : Popup
{
    /// <summary>
    /// rewardIndex is the celebration step. It selects the reward info and the lock and claim
    /// state, is sent as step_id, and forms the suffix of the title key.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public int rewardIndex;
    }

    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UILabel _labelDescription;
    [SerializeField] private UIButton _buttonCollect;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UITable _table;
    [SerializeField] private GameObject _itemPrefab;

    private ValhallaAllianceCelebrationRewardInfo _rewardInfo;
    private Dictionary<int, ValhallaCelebrationRewardSlot> _itemDict = new Dictionary<int, ValhallaCelebrationRewardSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();
    /// <summary>
    /// Stays -1 until a Parameter arrives. If OnShow gets no Parameter, both this and _rewardInfo
    /// keep the values from the previous show.
    /// </summary>
    private int _rewardIndex = -1;

    #region Event
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // The as cast yields null for any other parameter type, and the lookup is then skipped.
        Parameter parameter = orgParam as Parameter;
        if (parameter != null)
        {
            _rewardIndex = parameter.rewardIndex;
            _rewardInfo = ValhallaPayload.Instance.GetCelebrationStepRewardInfo(_rewardIndex);
        }

        UpdateUI();
        UpdateMainUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        ClearData();
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(this.ID);
    }
    #endregion

    #region Function
    private void UpdateUI()
    {
        // Without reward info, no slots are built and the table keeps its contents.
        if (_rewardInfo == null)
            return;

        ClearData();

        // The index is only a dictionary key, and it advances only when a slot is added. For
        // example, three item rewards with one unparsable key give keys 0 to 3: two fixed slots
        // and two item slots.
        int index = 0;
        ValhallaCelebrationRewardSlot fixedSlot1 = GenerateSlot();
        // Each amount is shown as "X " followed by the thousands-formatted count.
        fixedSlot1.SetData(ValhallaPayload.Instance.SacrificePrestigeImagePath, "X " + Utils.FormatThousands(_rewardInfo.alliancePrestige.ToString()), "Texture/Equipment/frame_equipment_5", "sacrifice_prestige");
        _itemDict.Add(index++, fixedSlot1);

        ValhallaCelebrationRewardSlot fixedSlot2 = GenerateSlot();
        fixedSlot2.SetData(ValhallaPayload.Instance.SacrificeCrystalImagePath, "X " + Utils.FormatThousands(_rewardInfo.allianceSacrificeCrystal.ToString()), "Texture/Equipment/frame_equipment_5", "sacrifice_crystal");
        _itemDict.Add(index++, fixedSlot2);

        if (_rewardInfo.rewards != null)
        {
            foreach (KeyValuePair<string, int> item in _rewardInfo.rewards.rewards)
            {
                long itemId = 0;
                int count = item.Value;
                // A key that isn't a number leaves itemId at 0, and the check below then skips
                // that reward.
                long.TryParse(item.Key, out itemId);

                if (itemId > 0)
                {
                    ValhallaCelebrationRewardSlot slot = GenerateSlot();
                    slot.SetData(itemId, "X " + Utils.FormatThousands(count.ToString()));
                    _itemDict.Add(index++, slot);
                }
            }
        }

        Reposition();
    }

    /// <summary>
    /// Picks one of four states. A locked step shows the alliance points needed (the step score).
    /// An unlocked and collected step shows already received. An unlocked step the player can't
    /// collect shows the personal points required (the individual step score). Otherwise the
    /// description is empty and the button is enabled. Only that last state enables collecting.
    /// </summary>
    private void UpdateMainUI()
    {
        if (_rewardInfo == null)
            return;

        if (ValhallaPayload.Instance.IsCelebrationRewardUnlocked(_rewardIndex))
        {
            if (ValhallaPayload.Instance.IsCelebrationRewardCollected(_rewardIndex))
            {
                _labelDescription.text = Utils.XLAT("alliance_hero_chest_already_received_description");
                _buttonCollect.isEnabled = false;
            }
            else
            {
                if (!ValhallaPayload.Instance.IsCelebrationRewardCollectable(_rewardIndex))
                {
                    Dictionary<string, string> para = new Dictionary<string, string>();
                    para.Add("0", ValhallaPayload.Instance.GetCelebrationIndividualStepScore(_rewardIndex).ToString());
                    _labelDescription.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_hero_no_contributions_description", para);
                    _buttonCollect.isEnabled = false;
                }
                else
                {
					_labelDescription.text = string.Empty;
					_buttonCollect.isEnabled = true;
                }
            }
        }
        else
        {
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", ValhallaPayload.Instance.GetCelebrationStepScore(_rewardIndex).ToString());
            _labelDescription.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_hero_points_needed_unlock_description", para);
            _buttonCollect.isEnabled = false;
        }

        // The title key is built by appending the index, so step 3 reads
        // "id_alliance_hero_chest_name3".
        _labelTitle.text = Utils.XLAT("id_alliance_hero_chest_name" + _rewardIndex);
    }

    /// <summary>
    /// The callback runs with the result flag. On failure nothing happens and the popup stays open
    /// with its button still enabled.
    /// </summary>
    public void OnCollectRewardClick()
    {
        Hashtable ht = new Hashtable();
        ht.Add("uid", PlayerData.inst.uid);
        ht.Add("step_id", _rewardIndex);
        MessageHub.inst.GetPortByAction("AllianceHallvalor:claimAllianceChest").SendRequest(ht, (bret, data) =>
        {
            if (bret)
            {
                ShowCollectEffect();

                //成功领取后关闭奖励界面
                OnCloseClick();
            }
        }, true);
    }

    /// <summary>
    /// Builds the effect list from the item rewards only; the prestige and crystal amounts shown in
    /// the fixed slots are not included.
    /// </summary>
    private void ShowCollectEffect()
    {
        List<Item2RewardInfo.Data> rewardDataList = new List<Item2RewardInfo.Data>();
        if (_rewardInfo != null && _rewardInfo.rewards != null && _rewardInfo.rewards.rewards != null)
        {
            foreach (KeyValuePair<string, int> item in _rewardInfo.rewards.rewards)
            {
                long itemId = 0;
                int count = item.Value;
                long.TryParse(item.Key, out itemId);
                if (itemId <= 0)
                    continue;

                Item2RewardInfo.Data itemData = new Item2RewardInfo.Data();
                itemData.itemid = itemId;
                itemData.count = count;
                rewardDataList.Add(itemData);
            }
        }

        DicePayload.Instance.ShowCollectEffect(rewardDataList);
    }

    /// <summary>
    /// Releases each slot to the pool before clearing the dictionary and the pool, so the rows are
    /// deactivated rather than left active in the table.
    /// </summary>
    private void ClearData()
    {
        foreach (var icon in _itemDict)
        {
            MonoBehaviourInstance item = icon.Value;
            GameObject go = item.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    /// <summary>
    /// Lays out the table now and resets the scroll view, so a new reward list starts at its top.
    /// </summary>
    private void Reposition()
    {
        _table.repositionNow = true;
        _table.Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Initializes the pool with the prefab and table on every call, then activates and returns a
    /// fresh slot parented to the table.
    /// </summary>
    private ValhallaCelebrationRewardSlot GenerateSlot()
    {
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        GameObject go = _itemPool.AddChild(_table.gameObject);
        go.SetActive(true);
        ValhallaCelebrationRewardSlot slot = go.GetComponent<ValhallaCelebrationRewardSlot>();
        return slot;
    }
    #endregion
}
