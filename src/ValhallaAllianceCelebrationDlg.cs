/*
 * Main celebration dialog. It shows the alliance's summoned hero with its display rewards, or an
 * empty state when no hero is summoned. It shows this week's prestige and sacrifice-crystal totals
 * against their configured caps. It also hosts the condition and progress subviews. OnShow draws
 * everything and then listens for alliance and user-celebration data changes, which trigger
 * redraws. OnHide hides both subviews, returns the reward slots to the pool and stops listening.
 * The currency icons use a press, release and click pattern for tooltips: a delayed tip on press,
 * removal on release, and an immediate tip on click.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using DB;

public class ValhallaAllianceCelebrationDlg : Dialog
{
    #region Variable
    [SerializeField] private UITexture _textureSacrificePrestige;
    [SerializeField] private UILabel _labelSacrificePrestigeDetail;
    [SerializeField] private UITexture _textureSacrificeCrystal;
    [SerializeField] private UILabel _labelSacrificeCrystalDetail;
    [SerializeField] private GameObject _objValhalla;
    [SerializeField] private GameObject _objNoValhalla;
    [SerializeField] private UITexture _textureSummonedHero;
    [SerializeField] private UILabel _labelSummonedHero;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private ValhallaCelebrationConditionView _conditionView;
    [SerializeField] private ValhallaCelebrationProgressView _progressView;

    /// <summary>
    /// Reward slots keyed by reward id. Dictionary.Add throws if one hero's display list holds the
    /// same id twice.
    /// </summary>
    private Dictionary<long, ValhallaCelebrationRewardSlot> _itemDict = new Dictionary<long, ValhallaCelebrationRewardSlot>();
    /// <summary>
    /// A single pool serves both GenerateSlot and ClearData, so every slot created here is released
    /// there.
    /// </summary>
    private GameObjectPool _itemPool = new GameObjectPool();
    #endregion

    #region Event
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // Only the condition view is shown here. UpdateUI shows the progress view itself, so that
        // view is also rebuilt whenever the data events redraw.
        _conditionView.Show();
        UpdateUI();
        UpdateCurrencyDetail();
        // Handlers are added after the first draw and removed in OnHide. Both must stay paired, or
        // a reopened dialog would redraw twice per event.
        AddEventHandler();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        _conditionView.Hide();
        _progressView.Hide();
        ClearData();
        RemoveEventHandler();
    }

    public void OnValhallaSummonClick()
    {
        // Only players flagged as R4 members reach the summon popup. Everyone else gets a toast.
        if (PlayerData.inst.isAllianceR4Member)
            UIManager.inst.OpenPopup("Valhalla/ValhallaAllianceSummonPopup", null);
        else
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_summon_level_too_low"), null);
    }

    public void OnValhallaCelebrationRankClick()
    {
        ValhallaPayload.Instance.OpenValhallaFunction("Valhalla/ValhallaAllianceCelebrationRankPopup");
    }
    #endregion

    #region Function
    private void AddEventHandler()
    {
        DBManager.inst.DB_Alliance.onDataChanged += OnAllianceDataChanged;
        DBManager.inst.DB_UserAllianceCelebration.onDataChanged += OnUserAllianceCelebrationDataChanged;
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_Alliance.onDataChanged -= OnAllianceDataChanged;
        DBManager.inst.DB_UserAllianceCelebration.onDataChanged -= OnUserAllianceCelebrationDataChanged;
    }

    /// <summary>
    /// Ignores changes to other alliances' records. For the player's own alliance it redraws the
    /// hero area and the weekly totals, since both come from allianceData.
    /// </summary>
    private void OnAllianceDataChanged(long allianceId)
    {
        if (allianceId == PlayerData.inst.allianceId)
        {
            UpdateUI();
            UpdateCurrencyDetail();
        }
    }

    /// <summary>
    /// Redraws the hero area and progress view on every change event, whatever alliance the record
    /// belongs to. The currency totals are not refreshed here.
    /// </summary>
    private void OnUserAllianceCelebrationDataChanged(DB.UserAllianceCelebrationData celebrationData)
    {
        UpdateUI();
    }

    /// <summary>
    /// Deactivates and releases every tracked slot before clearing the dictionary and the pool.
    /// Clearing the dictionary first would leave the slot objects active under the grid.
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
    /// Forces the grid to lay out its current children now, then snaps the scroll view back to its
    /// start so a shorter list isn't left scrolled past its end.
    /// </summary>
    private void Reposition()
    {
        _grid.repositionNow = true;
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Initialize runs on every call with the same prefab and parent before a child is taken from
    /// the pool.
    /// </summary>
    private ValhallaCelebrationRewardSlot GenerateSlot()
    {
        _itemPool.Initialize(_itemPrefab, _grid.gameObject);
        GameObject go = _itemPool.AddChild(_grid.gameObject);
        go.SetActive(true);
        ValhallaCelebrationRewardSlot slot = go.GetComponent<ValhallaCelebrationRewardSlot>();
        return slot;
    }

    /// <summary>
    /// With no alliance data both totals show 0. A missing cap config shows a cap of 0. For
    /// example, a weeklyPrestige of 350 and a cap of 1000 give "350/1000", while a missing cap
    /// gives "350/0".
    /// </summary>
    private void UpdateCurrencyDetail()
    {
        BuilderFactory.Instance.HandyBuild(_textureSacrificePrestige, ValhallaPayload.Instance.SacrificePrestigeImagePath, null, true);
        BuilderFactory.Instance.HandyBuild(_textureSacrificeCrystal, ValhallaPayload.Instance.SacrificeCrystalImagePath, null, true);

        long sacrificePrestige = PlayerData.inst.allianceData != null ? PlayerData.inst.allianceData.weeklyPrestige : 0;
        long sacrificeCrystal = PlayerData.inst.allianceData != null ? PlayerData.inst.allianceData.weeklySacrificeCrystal : 0;

        GameConfigInfo configInfo = ConfigManager.inst.DB_GameConfig.GetData("alliance_celebration_prestige_max");
        if (configInfo != null)
            _labelSacrificePrestigeDetail.text = string.Format("{0}/{1}", sacrificePrestige, configInfo.ValueLong);
        else
            _labelSacrificePrestigeDetail.text = string.Format("{0}/{1}", sacrificePrestige, 0);

        configInfo = ConfigManager.inst.DB_GameConfig.GetData("alliance_celebration_sacrifice_crystal_max");
        if (configInfo != null)
            _labelSacrificeCrystalDetail.text = string.Format("{0}/{1}", sacrificeCrystal, configInfo.ValueLong);
        else
            _labelSacrificeCrystalDetail.text = string.Format("{0}/{1}", sacrificeCrystal, 0);
    }

    /// <summary>
    /// Both roots are switched off first, so exactly one of them ends active. A servantId above 0
    /// selects the summoned-hero view. The progress view is shown in either case.
    /// </summary>
    private void UpdateUI()
    {
        NGUITools.SetActive(_objValhalla, false);
        NGUITools.SetActive(_objNoValhalla, false);

        AllianceData allianceData = PlayerData.inst.allianceData;
        if (allianceData != null && allianceData.servantId > 0)
        {
            NGUITools.SetActive(_objValhalla, true);

            // If no config row matches the servant, the hero texture and name keep their previous
            // contents, but the reward list is still rebuilt and comes out empty.
            ValhallaAllianceCelebrationMainInfo mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get(allianceData.servantId);
            if (mainInfo != null)
            {
                BuilderFactory.Instance.HandyBuild(_textureSummonedHero, mainInfo.ImagePath, null, true);
                _labelSummonedHero.text = mainInfo.LocName;
            }

            ShowSummonedReward();
        }
        else
        {
            NGUITools.SetActive(_objNoValhalla, true);
        }
        _progressView.Show();
    }

    /// <summary>
    /// Clears first so repeated data events replace the slots rather than stacking them. Reposition
    /// runs even when no slot was added, which resets the empty grid.
    /// </summary>
    private void ShowSummonedReward()
    {
        ClearData();

        AllianceData allianceData = PlayerData.inst.allianceData;
        if (allianceData != null)
        {
            if (allianceData.servantId > 0)
            {
                ValhallaAllianceCelebrationMainInfo mainInfo = ConfigManager.inst.DB_AllianceCelebrationMain.Get(allianceData.servantId);
                if (mainInfo != null)
                {
                    // One slot per configured display reward, in list order, each given its reward
                    // id and amount.
                    List<CelebrationDisplayReward> rewardList = mainInfo.DisplayRewardList;
                    foreach (CelebrationDisplayReward reward in rewardList)
                    {
                        ValhallaCelebrationRewardSlot slot = GenerateSlot();
                        slot.SetData(reward.rewardId, reward.rewardValue);
                        _itemDict.Add(reward.rewardId, slot);
                    }
                }
            }
        }

        Reposition();
    }

    #endregion

    /// <summary>
    /// Press starts a delayed tip, and OnSacrificePrestigeRelease cancels it. The click handler
    /// below builds the same tip data but shows it at once.
    /// </summary>
    public void OnSacrificePrestigePress()
    {
        Utils.DelayShowCustomTip(new ItemTipCustomInfo.ItemTipData(
            string.Empty, Utils.XLAT("item_alliance_hero_honor_name"), Utils.XLAT("item_alliance_hero_honor_description"), ValhallaPayload.Instance.SacrificePrestigeImagePath, "Texture/Equipment/frame_equipment_5"),
            _textureSacrificePrestige.transform);
    }

    public void OnSacrificePrestigeRelease()
    {
        Utils.StopShowItemTip();
    }

    public void OnSacrificePrestigeClick()
    {
        Utils.ShowCustomItemTip(new ItemTipCustomInfo.ItemTipData(
            string.Empty, Utils.XLAT("item_alliance_hero_honor_name"), Utils.XLAT("item_alliance_hero_honor_description"), ValhallaPayload.Instance.SacrificePrestigeImagePath, "Texture/Equipment/frame_equipment_5"),
            _textureSacrificePrestige.transform);
    }

    /// <summary>
    /// Same press, release and click scheme as prestige, using the crystal texts and image.
    /// </summary>
    public void OnSacrificeCrystalPress()
    {
        Utils.DelayShowCustomTip(new ItemTipCustomInfo.ItemTipData(
            string.Empty, Utils.XLAT("item_alliance_hero_hall_crystals_name"), Utils.XLAT("item_alliance_hero_hall_crystals_description"), ValhallaPayload.Instance.SacrificeCrystalImagePath, "Texture/Equipment/frame_equipment_5"),
            _textureSacrificeCrystal.transform);
    }

    public void OnSacrificeCrystalRelease()
    {
        Utils.StopShowItemTip();
    }

    public void OnSacrificeCrystalClick()
    {
        Utils.ShowCustomItemTip(new ItemTipCustomInfo.ItemTipData(
            string.Empty, Utils.XLAT("item_alliance_hero_hall_crystals_name"), Utils.XLAT("item_alliance_hero_hall_crystals_description"), ValhallaPayload.Instance.SacrificeCrystalImagePath, "Texture/Equipment/frame_equipment_5"),
            _textureSacrificeCrystal.transform);
    }
}
