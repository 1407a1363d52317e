/*
 * Renders one war log entry. The icon depends on which side started the war, and the win or lose
 * colors apply to the background and every label. Each side gets localized victory or defeat text,
 * alliance names show an optional tag, and the elapsed time since the war ended is shown. Setup
 * reads the log and the current server time, and FormatTime turns the elapsed seconds into at most
 * two units. Reset fills the panel references by child name.
 */
using System;
using I2.Loc;
using UI;
using UnityEngine;

public class AllianceWarLogSlot : MonoBehaviour
{
    [Serializable]
    public class Panel
    {
        public Color winColor;
        public Color loseColor;
        public Color winTextColor;
        public Color loseTextColor;

        public UISprite icon;
        public UISprite background;
        public UILabel allyResult;
        public UILabel allyName;
        public UILabel enemyResult;
        public UILabel enemyName;
        public UILabel time;

    }

    [SerializeField]
    private AllianceWarLogSlot.Panel panel;

    public void Setup(AllianceWarManager.LogData log)
    {
        // A null log leaves the slot showing whatever it held before.
        if (log == null)
        {
            return;
        }

        if (log.isStarter)
        {
            // The attack icon marks logs where isStarter is set; all other logs use the alliance
            // level icon.
            panel.icon.spriteName = "icon_attack";
        }
        else
        {
            panel.icon.spriteName = "alliance_level_icon";
        }

        Color textColor;
        if(log.isAllyWin)
        {
            panel.background.color = panel.winColor;
            textColor = panel.winTextColor;
        }
        else
        {
            panel.background.color = panel.loseColor;
            textColor = panel.loseTextColor;
        }

        panel.allyResult.color = textColor;
        // The ally name label is optional; every other label is used without a null check.
        if(panel.allyName != null)
        {
            panel.allyName.color = textColor;
        }
        panel.enemyResult.color = textColor;
        panel.enemyName.color = textColor;
        panel.time.color = textColor;

        panel.allyResult.text = log.isAllyWin ? ScriptLocalization.Get("alliance_battles_uppercase_victory", true) : ScriptLocalization.Get("alliance_battles_uppercase_defeat", true);
        if (panel.allyName != null)
        {
            if(!string.IsNullOrEmpty(log.ally.allianceTag))
            {
                // A tag appears in brackets before the name; without a tag, only the name is
                // shown.
                panel.allyName.text = string.Format("[{0}]{1}", log.ally.allianceTag, log.ally.name);
            }
            else
            {
                panel.allyName.text = log.ally.name;
            }
        }
        // The enemy result is always the reverse of the ally result.
        panel.enemyResult.text = log.isAllyWin ? ScriptLocalization.Get("alliance_battles_uppercase_defeat", true) : ScriptLocalization.Get("alliance_battles_uppercase_victory", true);
        if (!string.IsNullOrEmpty(log.enemy.allianceTag))
        {
            panel.enemyName.text = "[" + log.enemy.allianceTag + "]" + log.enemy.name;
        }
        else
        {
            panel.enemyName.text = log.enemy.name;
        }
        if (log.enemy.k > 0)
        {
            // A positive k is appended after the name as ".K" plus the number, for example ".K12".
            // Zero or below adds nothing.
            panel.enemyName.text = panel.enemyName.text + ".K" + log.enemy.k;
        }
        // Elapsed seconds between the server's current timestamp and the log's end time.
        panel.time.text = FormatTime(NetServerTime.inst.ServerTimestamp - log.endTime);
    }

    /// <summary>
    /// Chooses units by size and drops any remainder below the second unit. For example, 45 gives
    /// "45sec", 3725 gives "1h 2min" (3725/3600 = 1 and 125/60 = 2), and 90000 gives "1d 1h". Each
    /// result is followed by the localized id_ago text.
    /// </summary>
    private string FormatTime(long time)
    {
        if (time < 60)
        {
            return string.Format("{0}sec {1}", time, ScriptLocalization.Get("id_ago", true));
        }
        else if (time < 3600)
        {
            return string.Format("{0}min {1}sec {2}", time / 60, time % 60, ScriptLocalization.Get("id_ago", true));
        }
        else if (time < 3600 * 24)
        {
            return string.Format("{0}h {1}min {2}", time / 3600, (time % 3600) / 60, ScriptLocalization.Get("id_ago", true));
        }
        else
        {
            return string.Format("{0}d {1}h {2}", time / (3600 * 24), (time % (3600 * 24)) / (3600), ScriptLocalization.Get("id_ago", true));
        }
    }

    public void Reset()
    {
        var go = transform.Find("Icon").gameObject;
        panel.icon = go.gameObject.GetComponent<UISprite>();

        go = transform.Find("BackgroundColor").gameObject;
        panel.background = go.gameObject.GetComponent<UISprite>();

        go = transform.Find("AllyResult").gameObject;
        panel.allyResult = go.gameObject.GetComponent<UILabel>();
        go = transform.Find("AllyName").gameObject;
        panel.allyName = go.gameObject.GetComponent<UILabel>();
        go = transform.Find("EnemyResult").gameObject;
        panel.enemyResult = go.gameObject.GetComponent<UILabel>();
        go = transform.Find("EnemyName").gameObject;
        panel.enemyName = go.gameObject.GetComponent<UILabel>();

        go = transform.Find("Time").gameObject;
        panel.time = go.gameObject.GetComponent<UILabel>();
    }
}
