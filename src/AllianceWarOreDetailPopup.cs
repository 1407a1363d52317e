/*
 * Shows one alliance building's ore status and the attacker and defender benefits that depend on
 * how full it is. OnShow reads the base benefit list and the tuning values from game config,
 * builds one row pool per side and subscribes to the once-per-second oscillator. UpdateUI then
 * recomputes every label and rebuilds both benefit grids each second until OnHide unsubscribes.
 * Both sides scale every base benefit by a factor derived from the ratio of remaining to
 * recommended ore.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class AllianceWarOreDetailPopup : Popup
{
    /// <summary>
    /// Base benefit list from the initial-benefit config; each update scales these values and
    /// leaves the list itself unchanged.
    /// </summary>
    private List<Benefits.BenefitValuePair> _allBenefits = new List<Benefits.BenefitValuePair>();
    /// <summary>
    /// Reused placeholder map for localized strings; it is cleared before each use, since adding an
    /// existing key to a Dictionary throws.
    /// </summary>
    private Dictionary<string, string> _stringParameter = new Dictionary<string, string>();

    [SerializeField]
    private UILabel _labelRecommandCount;
    [SerializeField]
    private UILabel _labelCurrentCount;
    [SerializeField]
    private UILabel _labelLostSpeed;

    [SerializeField]
    private UIGrid _tableDefenderBenefit;
    [SerializeField]
    private UIGrid _tableAttackerBenefit;

    [SerializeField]
    private AllianceWarBenefitItem _defenderBenefitItem;
    [SerializeField]
    private AllianceWarBenefitItem _attackerBenefitItem;

    private List<AllianceWarBenefitItem> _allDefenderBenefit = new List<AllianceWarBenefitItem>();
    private List<AllianceWarBenefitItem> _allAttackeBenefit = new List<AllianceWarBenefitItem>();

    private GameObjectPool _defenderBenefitItemPool;
    private GameObjectPool _attackerBenefitItemPool;

    public class Parameter : Popup.PopupParameter
    {
        public TileData tileData;
    }

    private Parameter _parameter;

    private double _robbingRate;
    private double _miniRate;
    private long _robbingFrequency;
    private string _robbingFrequencyStr;

    /// <summary>
    /// Slopes and intercepts of two linear pieces per side: the first applies up to a ratio of 1,
    /// the second above it.
    /// </summary>
    private double _attackerK1;
    private double _attackerB1;
    private double _attackerK2;
    private double _attackerB2;
    private double _defenderK1;
    private double _defenderB1;
    private double _defenderK2;
    private double _defenderB2;

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _parameter = orgParam as Parameter;
        _defenderBenefitItem.gameObject.SetActive(false);
        _attackerBenefitItem.gameObject.SetActive(false);

        AllianceWarfareInitBenefit initBenefit = ConfigManager.inst.DB_AllianceWarfareInitBenefit.GetInitBenefit();
        _allBenefits = initBenefit.benefits.GetBenefitsPairs(false);
        _robbingRate = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_ore_robbing_rate", 0.0);
        _miniRate = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_ore_rate_min", 0.0);
        _robbingFrequency = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_warfare_ore_robbing_frequency", 0);
        // A frequency of 30 becomes the label text 30S.
        _robbingFrequencyStr = string.Format("{0}S", _robbingFrequency);

        _attackerK1 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_attacker_benefit_k1", 0.0);
        _attackerB1 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_attacker_benefit_b1", 0.0);
        _attackerK2 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_attacker_benefit_k2", 0.0);
        _attackerB2 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_attacker_benefit_b2", 0.0);
        _defenderK1 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_defender_benefit_k1", 0.0);
        _defenderB1 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_defender_benefit_b1", 0.0);
        _defenderK2 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_defender_benefit_k2", 0.0);
        _defenderB2 = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_defender_benefit_b2", 0.0);

        // Must be removed in OnHide, otherwise the tick keeps calling UpdateUI after the popup is
        // hidden.
        Oscillator.Instance.secondEvent += OnSecondTick;

        _defenderBenefitItemPool = new GameObjectPool();
        _defenderBenefitItemPool.Initialize(_defenderBenefitItem.gameObject, _tableDefenderBenefit.gameObject);
        _attackerBenefitItemPool = new GameObjectPool();
        _attackerBenefitItemPool.Initialize(_attackerBenefitItem.gameObject, _tableAttackerBenefit.gameObject);

        // Fills the labels right away instead of waiting for the first tick.
        UpdateUI();
    }
    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        Oscillator.Instance.secondEvent -= OnSecondTick;
    }
    public void OnButtonCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
    /// <summary>
    /// The delta is ignored; each tick simply recomputes everything.
    /// </summary>
    public void OnSecondTick(int delta)
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        // Without tile data nothing is updated and the labels keep their previous text.
        if (_parameter.tileData == null)
            return;
        long leftOreAmount = AllianceBuildUtils.GetAllianceBuildingLeftOreAmount(_parameter.tileData);
        long recommandOreAmount = AllianceBuildUtils.GetAllianceBuildingRecommandOreAmount(_parameter.tileData);
        long lostSpeed = AllianceBuildUtils.GetAllianceBuildingOreLostSpeed(_parameter.tileData);
        // When remaining ore is at or below the minimum fraction of the recommended amount, the
        // shown loss rate is zero; e.g. 100 of 1000 is 0.1, so a configured minimum of 0.1 zeroes
        // it.
        if ((double)leftOreAmount / recommandOreAmount <= _miniRate)
            lostSpeed = 0;
        // Positive only when the building holds more than recommended; 1300 of 1000 gives an
        // overload of 300.
        long overLoadAmount = leftOreAmount - recommandOreAmount;

        _stringParameter.Clear();
        _stringParameter.Add("0", recommandOreAmount.ToString());
        _labelRecommandCount.text = ScriptLocalization.GetWithPara("alliance_war_recommended_amount_status", _stringParameter, true);

        _stringParameter.Clear();
        _stringParameter.Add("0", leftOreAmount.ToString());
        string labelCurrentCountStr = ScriptLocalization.GetWithPara("alliance_war_current_amount_status", _stringParameter, true);
        if (overLoadAmount > 0)
        {
            _stringParameter.Clear();
            _stringParameter.Add("0", overLoadAmount.ToString());
            // The overload note is appended in red using the label's color markup, closed by [-].
            labelCurrentCountStr = labelCurrentCountStr + string.Format("([FF0000]{0}[-])", ScriptLocalization.GetWithPara("alliance_wr_overload_name", _stringParameter, true));
        }
        _labelCurrentCount.text = labelCurrentCountStr;

        _stringParameter.Clear();
        _stringParameter.Add("0", lostSpeed.ToString());
        _stringParameter.Add("1", _robbingFrequencyStr);
        _labelLostSpeed.text = ScriptLocalization.GetWithPara("alliance_war_plundered_rate_status", _stringParameter, true);

        UpdateDefenderBenefit(leftOreAmount, recommandOreAmount);
        UpdateAttackerBenefit(leftOreAmount, recommandOreAmount);
    }

    public void UpdateDefenderBenefit(long currentCount, long recommandCount)
    {
        // Earlier rows go back to the pool before the grid is rebuilt, so rows do not pile up
        // across ticks.
        for(int i = 0; i < _allDefenderBenefit.Count; ++i)
        {
            _allDefenderBenefit[i].gameObject.SetActive(false);
            _defenderBenefitItemPool.Release(_allDefenderBenefit[i].gameObject);
        }
        _allDefenderBenefit.Clear();
        double ratio = (double)currentCount / recommandCount;
        // Example: 1500 of 1000 gives 1.5, which uses the second piece; with k2 at -0.5 and b2 at
        // 1.5 it becomes 0.75.
        if(ratio <= 1.0)
        {
            ratio = ratio * _defenderK1 + _defenderB1;
        }
        else
        {
            ratio = ratio * _defenderK2 + _defenderB2;
        }
        // Keeps the factor between 0 and 2, so a benefit is at most doubled and never flipped in
        // sign.
        ratio = Clamp(ratio, 0, 2);

        foreach (var benefit in _allBenefits)
        {
            // One row per base benefit, showing its value times the factor.
            var go = _defenderBenefitItemPool.AddChild(_tableDefenderBenefit.gameObject);
            go.SetActive(true);
            var item = go.GetComponent<AllianceWarBenefitItem>();
            item.SetData(benefit.propertyDefinition, benefit.value * ratio);

            _allDefenderBenefit.Add(item);
        }
        // Reposition lays out the newly added rows in the grid.
        _tableDefenderBenefit.Reposition();
    }

    /// <summary>
    /// Same steps as UpdateDefenderBenefit, but with the attacker coefficients, pool and grid.
    /// </summary>
    public void UpdateAttackerBenefit(long currentCount, long recommandCount)
    {
        for (int i = 0; i < _allAttackeBenefit.Count; ++i)
        {
            _allAttackeBenefit[i].gameObject.SetActive(false);
            _attackerBenefitItemPool.Release(_allAttackeBenefit[i].gameObject);
        }
        _allAttackeBenefit.Clear();

        double ratio = (double)currentCount / recommandCount;
        if (ratio <= 1.0)
        {
            ratio = ratio * _attackerK1 + _attackerB1;
        }
        else
        {
            ratio = ratio * _attackerK2 + _attackerB2;
        }
        ratio = Clamp(ratio, 0, 2);

        foreach (var benefit in _allBenefits)
        {
            var go = _attackerBenefitItemPool.AddChild(_tableAttackerBenefit.gameObject);
            go.SetActive(true);
            var item = go.GetComponent<AllianceWarBenefitItem>();
            item.SetData(benefit.propertyDefinition, benefit.value * ratio);

            _allAttackeBenefit.Add(item);
        }
        _tableAttackerBenefit.Reposition();
    }

    /// <summary>
    /// Limits value to the range [min, max]; with the bounds used above, 2.4 gives 2 and -0.3 gives
    /// 0.
    /// </summary>
    public double Clamp(double value, double min, double max)
    {
        value = value < min ? min : value;
        value = value > max ? max : value;
        return value;
    }
}
