using UnityEngine;

/// <summary>
/// The dragon of a march or of the player: its level, the skill kind shown for the action
/// ("attack", "gather" ...) and, for a phantom dragon, the time left of its loan.
/// </summary>
public class DragonUIInfo : MonoBehaviour
{
    public UILabel levelLabel;
    public UILabel skillTypeLabel;
    public UILabel phantomTimeLabel;

    private long _dragonId;
    private long _phantomEndTime;

    public void SetDragon(long dragonId, string skillType, int tendency, int level, long phantomEndTime)
    {
        _dragonId = dragonId;
        _phantomEndTime = phantomEndTime;
        levelLabel.text = "Lv." + level;
        skillTypeLabel.text = string.IsNullOrEmpty(skillType) ? string.Empty : Utils.XLAT("dragon_skill_type_" + skillType);
        NGUITools.SetActive(phantomTimeLabel.gameObject, phantomEndTime > 0);
        Oscillator.Instance.secondEvent -= OnSecond;
        if (phantomEndTime > 0)
        {
            Oscillator.Instance.secondEvent += OnSecond;
            OnSecond(0);
        }
    }

    /// <summary>
    /// Shows the player's dragon with no skill line.
    /// </summary>
    public void JustShow(long dragonId)
    {
        DB.DragonData dragon = DB.DBManager.inst.DB_Dragon.Get(dragonId);
        SetDragon(dragonId, null, dragon != null ? (int)dragon.tendency : 0, dragon != null ? dragon.Level : 0, 0L);
    }

    public void Clear()
    {
        _dragonId = 0;
        _phantomEndTime = 0;
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int time)
    {
        long left = _phantomEndTime - NetServerTime.inst.ServerTimestamp;
        phantomTimeLabel.text = Utils.FormatTime(left > 0 ? left : 0);
    }

    private void OnDestroy()
    {
        Clear();
    }
}
