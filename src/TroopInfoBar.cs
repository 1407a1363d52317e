/*
 * Fills one troop row from a TroopInfo: the count, an optional lost count, the level, the icon and
 * the localized name.
 */
using UnityEngine;
using NextPlatform;

public class TroopInfoBar : MonoBehaviour {
    public UILabel troopCount;
    public UILabel level;
    public UISprite image;
    public UILabel troopName;
    public UILabel lostCount;
    public UILabel textDivider;

    /// <summary>
    /// A null info logs an error and changes nothing. troopCount has no null check, so it must be
    /// assigned; the other labels are optional.
    /// </summary>
    public void SetData(TroopInfo info, long count, long lost = 0) {
        if (info == null)
        {
            Debug.LogError("Got null info for troop data");
            return;
        }

        // A count of zero or less hides the count label.
        if (count > 0)
        {
            this.troopCount.text = count.ToString();
            this.troopCount.gameObject.SetActive(true);
        }
        else
        {
            this.troopCount.gameObject.SetActive(false);
        }

        // The lost count and the divider appear together only when both are assigned and lost is
        // above zero; otherwise both are hidden.
        if (lost > 0 && this.lostCount != null && this.textDivider != null)
        {
            this.lostCount.text = lost.ToString();
            this.lostCount.gameObject.SetActive(true);

            this.textDivider.gameObject.SetActive(true);
        }
        else
        {
            if (this.lostCount != null && this.textDivider != null)
            {
                this.lostCount.gameObject.SetActive(false);
                this.textDivider.gameObject.SetActive(false);
            }
        }

        if (this.level != null)
        {
            this.level.text = info.m_Level.ToString();
        }

        if (this.image != null)
        {
            this.image.spriteName = info.m_Icon;
        }

        if (this.troopName != null)
        {
            this.troopName.text = I2.Loc.ScriptLocalization.Get(info.m_Name, true);
        }
    }
}
