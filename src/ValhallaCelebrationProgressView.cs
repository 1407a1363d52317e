/*
 * Draws the alliance progress bar. There is one chest slot per step reward, taken from the
 * summoned hero's config or from the "celebration_default" config when no hero is summoned. The
 * slider is filled from the alliance's celebration points, a label shows alliance and personal
 * scores, and a reset countdown is refreshed every second from the Oscillator. Show runs in a
 * fixed order: clear, build slots, lay out, fill labels. It then removes and re-adds the second
 * handler, so repeated Show calls keep one subscription. Hide clears the slots and unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;
using UI;

public class ValhallaCelebrationProgressView : MonoBehaviour
{
    [SerializeField] private UILabel _labelCurrentScore;
    [SerializeField] private UILabel _labelResetTime;
    [SerializeField] private UISlider _slider;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _itemPrefab;

    private Dictionary<int, ValhallaCelebrationProgressSlot> _itemDict = new Dictionary<int, ValhallaCelebrationProgressSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();
    /// <summary>
    /// Reused by OnSecond, which clears and refills it each tick instead of building a new
    /// dictionary.
    /// </summary>
    private Dictionary<string, string> _timeParam = new Dictionary<string, string>();

    #region Event
    public void Show()
    {
        ClearData();
        UpdateUI();
        Reposition();
        UpdateMainUI();
        // Removing before adding keeps exactly one OnSecond subscription even when Show runs again
        // without a Hide in between.
        RemoveEventHandler();
        AddEventHandler();
    }

    public void Hide()
    {
        ClearData();
        RemoveEventHandler();
    }
    #endregion

    #region Function
    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    /// <summary>
    /// Countdown is the reset timestamp minus the server's current timestamp, in seconds. Unlike
    /// UpdateMainUI, it runs whether or not alliance data exists.
    /// </summary>
    private void OnSecond(int time)
    {
        int timeLeft = ValhallaPayload.Instance.ValhallaCelebrationResetTime - NetServerTime.inst.ServerTimestamp;
        _timeParam.Clear();
        _timeParam.Add("0", Utils.FormatTime(timeLeft, true, false, true));
        _labelResetTime.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_hero_hall_reset_time_status", _timeParam);
    }

    private void UpdateUI()
    {
        ValhallaAllianceCelebrationMainInfo mainInfo = null;
        if (PlayerData.inst.allianceData != null && PlayerData.inst.allianceData.servantId > 0)
        {
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get(PlayerData.inst.allianceData.servantId);
        }
        else
        {
            mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get("celebration_default");
        }

        if (mainInfo != null)
        {
            int index = 0;
            // Each step-reward key becomes the reward index of a slot, and the slots follow the
            // dictionary's enumeration order.
            foreach (KeyValuePair<int, long> item in mainInfo.StepRewardDict)
            {
                ValhallaCelebrationProgressSlot slot = GenerateSlot();
                slot.SetData(item.Key);
                _itemDict.Add(index++, slot);
            }

            if (PlayerData.inst.allianceData != null)
            {
                // The step count comes from StepScoreDict, while the slots come from
                // StepRewardDict.
                int stepCount = mainInfo.StepScoreDict.Count;
                int currentStepIndex = ValhallaPayload.Instance.GetCelebrationCurrentStep(PlayerData.inst.allianceData.celebrationPoint);
                float currentStepPercent = ValhallaPayload.Instance.GetCelebrationCurrentPercent(PlayerData.inst.allianceData.celebrationPoint);
                // Scales the fraction inside the current step down to a share of the whole bar,
                // where each step spans 1/(stepCount-1).
                if (stepCount > 1) 
                {
                    currentStepPercent /= (stepCount - 1);
                }
                // For example, with 5 steps, current step 3 and 0.5 of the way through it: 0.5/4 =
                // 0.125, and the value is 2/4 + 0.125 = 0.625. Step 0 or a single step leaves the
                // bar empty.
                _slider.value = currentStepIndex > 0 && stepCount > 1 
                    ? (currentStepIndex - 1) * 1.0f / (stepCount - 1) + currentStepPercent 
                    : 0f;
            }
        }
    }

    /// <summary>
    /// Placeholder "0" is the alliance's celebration points and "1" is the player's own points, or
    /// "0" when there is no record. Without alliance data both labels keep their previous text.
    /// </summary>
    private void UpdateMainUI()
    {
        if (PlayerData.inst.allianceData != null)
        {
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", PlayerData.inst.allianceData.celebrationPoint.ToString());

            DB.UserAllianceCelebrationData userAllianceCelebrationData = DB.DBManager.inst.DB_UserAllianceCelebration.Get(PlayerData.inst.uid, PlayerData.inst.allianceId);
            if (userAllianceCelebrationData != null)
            {
                para.Add("1", userAllianceCelebrationData.Point.ToString());
            }
            else
            {
                para.Add("1", "0");
            }
            _labelCurrentScore.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_hero_hall_points_status", para);

            // Draws the countdown once right away, so the label isn't empty until the first
            // OnSecond tick.
            int timeLeft = ValhallaPayload.Instance.ValhallaCelebrationResetTime - NetServerTime.inst.ServerTimestamp;
            para.Clear();
            para.Add("0", Utils.FormatTime(timeLeft, true, false, true));
            _labelResetTime.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_hero_hall_reset_time_status", para);
        }
    }

    /// <summary>
    /// Deactivates and releases every chest slot, then empties the dictionary and the pool.
    /// </summary>
    private void ClearData()
    {
        foreach (var icon in _itemDict)
        {
            MonoBehaviour item = icon.Value;
            GameObject go = item.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition()
    {
        _grid.repositionNow = true;
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Initializes the pool each call and returns an active chest slot parented to the grid.
    /// </summary>
    private ValhallaCelebrationProgressSlot GenerateSlot()
    {
        _itemPool.Initialize(_itemPrefab, _grid.gameObject);
        GameObject go = _itemPool.AddChild(_grid.gameObject);
        go.SetActive(true);
        ValhallaCelebrationProgressSlot slot = go.GetComponent<ValhallaCelebrationProgressSlot>();
        return slot;
    }
    #endregion
}
