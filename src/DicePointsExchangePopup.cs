/*
 * Shows the points-exchange list. It builds one DicePointsBox model per configured score box, sets
 * each one's state from the player's score and earlier choices, and spawns a pooled
 * DicePointsBoxSlot for each model. When a slot reports a successful exchange, every model is
 * re-evaluated and every slot redrawn before the collect effect plays. DicePointsBox holds one
 * box's threshold, rewards, chosen reward and resulting state.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class DicePointExchangePopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public Action onPanelHide;
    }

    /// <summary>
    /// Callback supplied by the opener, run in OnHide after the slots are returned to the pool.
    /// </summary>
    Action _onPanelHide;
    GameObjectPool _itemPool = new GameObjectPool();
    List<DicePointsBoxSlot> _boxSlotList = new List<DicePointsBoxSlot>();
    
    //UI

    public UILabel UIScore;
    public UIScrollView scrollView;
    public UITable table;
    public GameObject _boxPrefab;

    //Data
    private List<DicePointsBox> boxs;
    private long score;

    public void OnCloseHandler()
    {
        clearData();
        UIManager.inst.ClosePopup(ID);
    }

    public override void OnShow(UIParameter orgParam)
    {
        base.OnShow(orgParam);

        var param = orgParam as DicePointExchangePopup.Parameter;
        if (param != null)
        {
            _onPanelHide = param.onPanelHide;
        }

        // Order matters: models must exist before createUI sorts them and spawns slots, and slots
        // must exist before UpdateUI draws them.
        createData();
        createUI();
        UpdateUI();
    }

    public override void OnHide(UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ClearData();

        if (_onPanelHide != null)
        {
            _onPanelHide();
        }
    }

    #region UI

    private void ClearData()
    {
        foreach (var item in _boxSlotList)
        {
            var go = item.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }

        _boxSlotList.Clear();
        _itemPool.Clear();
    }

    void UpdateUI()
    {
        UIScore.text = I2.Loc.ScriptLocalization.Get("event_my_points") + ": " +  Utils.FormatThousands(score.ToString());
        foreach (var item in _boxSlotList)
        {
            item.UpdateUI();
        }
    }

    DicePointsBoxSlot CreatePointsBoxSlot(DicePointsBox box, Transform parent)
    {
        _itemPool.Initialize(_boxPrefab, parent.gameObject);
        var go = _itemPool.AddChild(parent.gameObject);
        go.SetActive(true);

        var slot = go.GetComponent<DicePointsBoxSlot>();
        slot.SetData(box);
        slot.OnExchangReward += ExchangeCallBack;

        return slot;
    }

    void createUI()
    {
        // Sorts by state descending, then by level ascending; with active 2, disabled 1 and opened
        // 0, claimable boxes come first and opened ones last.
        boxs.Sort((a, b) =>
        {
            if (a.State != b.State)
            {
                return b.State.CompareTo(a.State);
            }
            return a.Level.CompareTo(b.Level);
        });

        // Slots are created in the sorted order of boxs, which keeps _boxSlotList[i] paired with
        // boxs[i].
        foreach (var box in boxs)
        {
            var pointsBoxSlot = CreatePointsBoxSlot(box, table.transform);
            _boxSlotList.Add(pointsBoxSlot);
        }
    }

    #endregion

    #region Data

    void updateData()
    {
        score = DicePayload.Instance.TempDiceData.Score;
        // Relies on the index pairing set up in createUI; boxs is not reordered after that.
        for (var i = 0; i < boxs.Count; i++)
        {
            boxs[i].setState(score);
            _boxSlotList[i].UpdateData(boxs[i]);
        }
    }

    void createData()
    {
        score = DicePayload.Instance.TempDiceData.Score;
        boxs = new List<DicePointsBox>();
        List<DiceScoreBoxInfo> boxInfos = ConfigManager.inst.DB_DiceScoreBox.DiceScoreBoxList;

        // Sorts the list returned by the config in place by ascending level, so levels 3, 1, 2
        // become 1, 2, 3.
        boxInfos.Sort((x, y) => 
        {
            return x.level - y.level;
        });

        foreach (var boxInfo in boxInfos)
        {
            var dicePointsBox = new DicePointsBox(boxInfo);
            dicePointsBox.setState(score);
            boxs.Add(dicePointsBox);
        }
    }

    void clearData()
    {
        boxs.Clear();
    }

    #endregion

    /// <summary>
    /// Runs after a slot's exchange succeeds: states are recomputed from the current score, slots
    /// are redrawn, then the won item and count play as a collect effect.
    /// </summary>
    void ExchangeCallBack(long itemId, int count)
    {
        updateData();
        UpdateUI();

        DicePayload.Instance.ShowCollectEffect(itemId, count);
    }
    
}

public class DicePointsBox
{
    /// <summary>
    /// The sort in createUI uses these numeric values, so reordering them changes the list order.
    /// </summary>
    public enum BoxState
    {
        opened = 0,
        disabled,
        active
    }

    string _id;
    int _level;
    int _score;
    /// <summary>
    /// Zero means no reward chosen yet; otherwise it is the one-based position of the chosen
    /// reward.
    /// </summary>
    int _selectedIndex;
    List<Reward.RewardsValuePair> _rewards;
    BoxState _state;
    DiceScoreBoxInfo _configInfo;

    public DicePointsBox(DiceScoreBoxInfo info)
    {
        _configInfo = info;
        _id = info.id;
        _level = info.level;
        _score = info.score;
        _state = BoxState.disabled;
        _rewards = info.Rewards;
        _selectedIndex = 0;
    }

    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set { _selectedIndex = value; }
    }

    public int Score { get { return _score; } }
    public int Level { get { return _level; } }
    public List<Reward.RewardsValuePair> Rewards { get { return _rewards; } }
    public BoxState State { get { return _state; } }

    /// <summary>
    /// Reads the recorded choice from ScoreStatusDict, keyed by level minus one. A box whose
    /// threshold exceeds the score is disabled even with a recorded choice; otherwise a choice
    /// makes it opened and no choice makes it active. For example, threshold 500 with score 300 is
    /// disabled, while score 800 with choice 2 is opened.
    /// </summary>
    public void setState(long score)
    {
        var data = DicePayload.Instance.TempDiceData;
        var scoreStatus = data.ScoreStatusDict;
        if(scoreStatus.ContainsKey(_configInfo.level-1))
        {
            _selectedIndex = scoreStatus[_configInfo.level-1];
        }

        if (_configInfo.score > score)
        {
            _state = BoxState.disabled;
        }
        else if(_selectedIndex > 0)
        {
            _state = BoxState.opened;
        }
        else
        {
            _state = BoxState.active;
        }
    }
    
}
