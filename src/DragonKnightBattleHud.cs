using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD of a dragon knight battle. Each skill cast shows its icon on the caster's kill stack
/// (the knight's or the opponent's) for a moment, and the cast goes on when the icon has shown.
/// A skill the knight casts cools down for coolDownTime seconds. The battle buttons are hidden
/// while a splash covers the battle.
/// </summary>
public class DragonKnightBattleHud : MonoBehaviour
{
    public DragonKnightSpeedUpButton SpeedButton;

    public GameObject buttonsRoot;

    public UIGrid killStackGrid;

    public UIGrid oppKillStackGrid;

    /// <summary>
    /// The icon shown on a kill stack; it carries a UITexture for the skill's image.
    /// </summary>
    public GameObject killStackItemPrefab;

    public float killStackShowTime = 0.8f;

    public float coolDownTime = 3f;

    private Dictionary<long, float> _coolDownEnds = new Dictionary<long, float>();

    public void AddKillStackItem(long skillId, Action callback)
    {
        AddStackItem(killStackGrid, skillId, callback);
    }

    public void AddOppKillStackItem(long skillId, Action callback)
    {
        AddStackItem(oppKillStackGrid, skillId, callback);
    }

    public void TriggerCoolDownTimer(long skillId)
    {
        _coolDownEnds[skillId] = Time.time + coolDownTime;
    }

    public bool IsCoolingDown(long skillId)
    {
        float end;
        return _coolDownEnds.TryGetValue(skillId, out end) && Time.time < end;
    }

    public void HideButtons()
    {
        if (buttonsRoot != null)
        {
            buttonsRoot.SetActive(false);
        }
    }

    public void ShowButtons()
    {
        if (buttonsRoot != null)
        {
            buttonsRoot.SetActive(true);
        }
    }

    private void AddStackItem(UIGrid grid, long skillId, Action callback)
    {
        GameObject item = null;
        if (grid != null && killStackItemPrefab != null)
        {
            item = Utils.DuplicateGOB(killStackItemPrefab, grid.transform);
            item.SetActive(true);
            DragonKnightTalentInfo info = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(skillId);
            UITexture icon = item.GetComponentInChildren<UITexture>();
            if (info != null && icon != null)
            {
                BuilderFactory.Instance.HandyBuild(icon, info.imagePath);
            }
            grid.Reposition();
        }

        Utils.ExecuteInSecs(killStackShowTime, () => {
            if (item != null)
            {
                Destroy(item);
                grid.Reposition();
            }
            if (callback != null)
            {
                callback();
            }
        });
    }
}
