/*
 * A panel showing the dragon's power, level progress and temperament bonus. Refresh reads the
 * player's dragon and user data together with the config tables. Most labels are checked before
 * use, so a prefab can leave them unassigned. Clear releases the temperament icon texture that
 * Refresh builds. The change button opens the temperament skills popup unless the dragon is on a
 * march.
 */
using DB;
using UI;
using UnityEngine;

public class DragonPowerItem : MonoBehaviour
{
    public UILabel power;
    public UILabel exp;
    public UILabel level;
    public UIProgressBar progressBar;
    public UILabel _tendencyType;
    public UILabel _tendencyDesc;
    public UILabel _tendencyBonus;
    public UITexture _tendencyIcon;
        
    public void Clear()
    {
        BuilderFactory.Instance.Release(_tendencyIcon);
    }
        
    public void Refresh()
    {
        if (power)
        {
            power.text = PlayerData.inst.userData.dragon_power.ToString();
        }
        DragonInfo dragonInfo = ConfigManager.inst.DB_ConfigDragon.GetDragonInfoByLevel(PlayerData.inst.dragonData.Level);
        if (progressBar != null)
        {
            // The next level's config decides between a partial bar and the max-level display.
            DragonInfo nextDragonInfo = ConfigManager.inst.DB_ConfigDragon.GetDragonInfoByLevel(PlayerData.inst.dragonData.Level + 1);
            NGUITools.SetActive(progressBar.gameObject, true);
            if (nextDragonInfo != null)
            {
                // Progress counts only experience gained within the current level. With 1000 exp
                // for this level, 1500 for the next and Xp 1200, the label reads 200/500 and the
                // bar is 0.4.
                long currentExp = PlayerData.inst.dragonData.Xp - dragonInfo.exp;
                long requiredExp = nextDragonInfo.exp - dragonInfo.exp;
                float value = currentExp / (float)requiredExp;
                progressBar.value = value;
                exp.text = currentExp.ToString() + "/" + requiredExp.ToString();
            }
            else
            {
                // No config for the next level is treated as max level, so the bar fills.
                progressBar.value = 1f;
                exp.text = I2.Loc.ScriptLocalization.Get("dragon_max_level", true);
            }
            if (level != null)
            {
                level.text = PlayerData.inst.dragonData.Level.ToString();
            }
        }
        ConfigDragonTendencyBoostInfo data = ConfigManager.inst.DB_ConfigDragonTendencyBoost.GetData(PlayerData.inst.dragonData.tendency);
        if (data != null)
        {
            if (_tendencyType)
            {
                _tendencyType.text = Utils.GetDragonTendencyDesc(PlayerData.inst.dragonData);
            }
            if (_tendencyBonus)
            {
                // TendencyBonus is a fraction, so 0.25 shows as 25%.
                _tendencyBonus.text = string.Format("{0}%", PlayerData.inst.dragonData.TendencyBonus * 100f);
            }
            if (_tendencyDesc)
            {
                _tendencyDesc.text = data.LocalSkillDesc;
            }
            if (_tendencyIcon)
            {
                // The icon texture comes from the tendency config's IconPath.
                BuilderFactory.Instance.HandyBuild(_tendencyIcon, data.IconPath);
            }
        }
    }
        
    public void OnButtonChangeFormatClicked()
    {
        // A nonzero MarchId blocks the change and only shows a toast.
        if (PlayerData.inst.dragonData.MarchId != 0L)
        {
            UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("dragon_type_change_condition_not_satisfied", true), null, 3f, true);
            return;
        }
        DragonTendencySkillsPopup.Parameter parameter = new DragonTendencySkillsPopup.Parameter();
        parameter.dragonData = PlayerData.inst.dragonData;
        UIManager.inst.OpenPopup("Dragon/DragonTendencySkillsPopup", parameter);
    }
}
