/*
 * Shows one alliance boss as a card with a front face (name, troop count, portrait, kill and
 * damage rewards) and a back face, flipped by a scale animation. SetBossInfo fills the card from
 * an AllianceBossInfo and compares the boss level with the alliance's boss level to mark it locked
 * or unlocked. That flag then decides whether the Select setter may turn the highlight on and
 * whether OnClicked raises OnSelect. The owner must assign OnSelect before clicks arrive, and
 * m_playing stops a second flip from starting while one is running.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// each item of boss list
/// </summary>
public class AllianceBossItem : MonoBehaviour
{
    /// <summary>
    /// The two faces swapped by playToggleAnimation; SetBossInfo always resets the card to the
    /// front face.
    /// </summary>
    [SerializeField]
    protected GameObject m_rootFront;
    [SerializeField]
    protected GameObject m_rootBack;

    /// <summary>
    /// Exactly one of these two roots is active after SetBossInfo, chosen by m_unlocked.
    /// </summary>
    [SerializeField]
    protected GameObject m_rootUnlocked;
    [SerializeField]
    protected GameObject m_rootLocked;

    [SerializeField]
    protected UILabel m_labelBossName;
    [SerializeField]
    protected UILabel m_labelHitpoint;
    [SerializeField]
    protected UITexture m_textureBossQuality;
    [SerializeField]
    protected UITexture m_textureBossIcon;

    [SerializeField]
    protected GameObject m_rootSelect;

    /// <summary>
    /// Kill reward slots: each icon's parent object is the slot that is shown or hidden, and
    /// m_allKillRewardCounts is indexed with the same slot index, so it must be at least as long as
    /// the icon array.
    /// </summary>
    [SerializeField]
    protected UITexture[] m_allKillRewardIcons;
    [SerializeField]
    protected UILabel[] m_allKillRewardCounts;

    /// <summary>
    /// Damage reward slots, filled like the kill slots but with amounts scaled by the rank 1 reward
    /// ratios.
    /// </summary>
    [SerializeField]
    protected UITexture[] m_allDamageRewardIcons;
    [SerializeField]
    protected UILabel[] m_allDamageRewardCounts;

    /// <summary>
    /// Only when the boss is locked, each of these objects is greyed and the hover, pressed and
    /// disabled colours of every UIButton under it are set to gray.
    /// </summary>
    [SerializeField]
    protected GameObject[] m_allNeedGreyWhenLocked;

    protected AllianceBossInfo m_bossInfo;

    /// <summary>
    /// Written only by SetBossInfo; until then it is false, so Select cannot be turned on and
    /// OnClicked never raises OnSelect.
    /// </summary>
    protected bool m_unlocked;

    public delegate void OnSelectCallBack(AllianceBossItem selectItem);
    public OnSelectCallBack OnSelect;

    /// <summary>
    /// Reading reports whether the highlight is active. Setting false always hides it; setting true
    /// takes effect only on an unlocked item, so a locked boss can never read as selected.
    /// </summary>
    public bool Select
    {
        get { return m_rootSelect.activeSelf; }

        set
        {
            if (value)
            {
                if (m_unlocked)
                {
                    m_rootSelect.SetActive(value);
                }
            }
            else
            {
                m_rootSelect.SetActive(value);
            }
        }
    }

    private AllianceBossInfo GetBossInfo() { return m_bossInfo; }

    /// <summary>
    /// Stores the boss info first, then returns early with an error if the player has no alliance
    /// data, leaving the card as it was. Otherwise it resets to the front face, decides the lock
    /// state, fills labels and images, clears the selection and rebuilds both reward rows.
    /// </summary>
    public void SetBossInfo(AllianceBossInfo bossInfo)
    {
        m_bossInfo = bossInfo;

        var allianceData = PlayerData.inst.allianceData;
        if (allianceData == null)
        {
            D.error("there is no alliance data");
            return;
        }

        m_rootFront.SetActive(true);
        m_rootBack.SetActive(false);

        // Example: a level 3 boss with alliance bossLevel 2 is locked; bossLevel 3 or higher
        // unlocks it.
        m_unlocked = m_bossInfo.bossLevel <= allianceData.bossLevel;
        m_rootUnlocked.SetActive(m_unlocked);
        m_rootLocked.SetActive(!m_unlocked);

        if (m_allNeedGreyWhenLocked != null)
        {
            foreach (var obj in m_allNeedGreyWhenLocked)
            {
                if (!m_unlocked)
                {
                    GreyUtility.Grey(obj);

                    var allButtons = obj.GetComponentsInChildren<UIButton>();
                    foreach (var button in allButtons)
                    {
                        button.hover = button.pressed = button.disabledColor = Color.gray;
                    }
                }
            }
        }

        m_labelBossName.text = ScriptLocalization.Get(m_bossInfo.name);
        m_labelHitpoint.text = Utils.FormatThousands(m_bossInfo.TroopCount.ToString());
        Utils.SetPortrait(m_textureBossIcon, m_bossInfo.ImagePath);
        BuilderFactory.Instance.HandyBuild(m_textureBossQuality, m_bossInfo.StageImagePath, null);
        // Every refresh clears the highlight; the list dialog chooses the selection again after
        // building its items.
        m_rootSelect.SetActive(false);

        // set kill reward
        List<Reward.RewardsValuePair> allRewards = m_bossInfo.AllRewards;
        // All slots are hidden first, so any slot not refilled below stays hidden.
        for (int i = 0; i < m_allKillRewardIcons.Length; i++)
        {
            m_allKillRewardIcons[i].transform.parent.gameObject.SetActive(false);
        }

        // index is the next free slot: fund, then honor, then items in list order. Example: fund
        // 500, honor 0 and two items give slot 0 fund, slots 1 and 2 the items.
        int index = 0;
        if (m_bossInfo.fund > 0L)
        {
            m_allKillRewardIcons[index].transform.parent.gameObject.SetActive(true);
            BuilderFactory.Instance.HandyBuild(m_allKillRewardIcons[index], "Texture/Alliance/alliance_fund", null);
            m_allKillRewardCounts[index].text = m_bossInfo.fund.ToString();
            index++;
        }

        if (m_bossInfo.honor > 0L)
        {
            m_allKillRewardIcons[index].transform.parent.gameObject.SetActive(true);
            BuilderFactory.Instance.HandyBuild(m_allKillRewardIcons[index], "Texture/Alliance/alliance_honor", null);
            m_allKillRewardCounts[index].text = m_bossInfo.honor.ToString();
            index++;
        }

        // A zero internalID is skipped without using a slot, and rewards beyond the last slot are
        // dropped. An item missing from DB_Items still shows and uses its slot, but its icon and
        // count are not rewritten.
        for (int i = 0; i < allRewards.Count; ++i)
        {
            var internalId = allRewards[i].internalID;
            var needShow = internalId != 0;
            if (!needShow)
                continue;

            if (index >= m_allKillRewardIcons.Length)
                continue;

            m_allKillRewardIcons[index].transform.parent.gameObject.SetActive(needShow);

            var item = ConfigManager.inst.DB_Items.GetItem(internalId);
            if (item != null)
            {
                BuilderFactory.Instance.HandyBuild(m_allKillRewardIcons[index], item.ImagePath, null);
                m_allKillRewardCounts[index].text = allRewards[i].value.ToString();
            }

            index++;
        }

        // set damage reward
        var rankRewardinfo = ConfigManager.inst.DB_AllianceBossRankReward.GetAllianceBossRankRewardInfoList().Find((p) => { return p.rank == 1; });
        // Item ratios line up by position with AllRewards: the i-th reward uses
        // rankRewardRatios[i].
        float[] rankRewardRatios = new float[] { rankRewardinfo.rewardRatio1, rankRewardinfo.rewardRatio2, rankRewardinfo.rewardRatio3, rankRewardinfo.rewardRatio4, rankRewardinfo.rewardRatio5, rankRewardinfo.rewardRatio6, rankRewardinfo.rewardRatio7 };

        for (int i = 0; i < m_allDamageRewardIcons.Length; i++)
        {
            m_allDamageRewardIcons[i].transform.parent.gameObject.SetActive(false);
        }

        index = 0;
        if (m_bossInfo.fund > 0L && rankRewardinfo.fundRatio > 0.0f)
        {
            m_allDamageRewardIcons[index].transform.parent.gameObject.SetActive(true);
            BuilderFactory.Instance.HandyBuild(m_allDamageRewardIcons[index], "Texture/Alliance/alliance_fund", null);
            // The share is truncated to a whole number: fundRatio 0.3 with fund 1000 shows 300.
            m_allDamageRewardCounts[index].text = ((long)(rankRewardinfo.fundRatio * m_bossInfo.fund)).ToString();
            index++;
        }

        if (m_bossInfo.honor > 0L && rankRewardinfo.honorRatio > 0.0f)
        {
            m_allDamageRewardIcons[index].transform.parent.gameObject.SetActive(true);
            BuilderFactory.Instance.HandyBuild(m_allDamageRewardIcons[index], "Texture/Alliance/alliance_honor", null);
            m_allDamageRewardCounts[index].text = ((long)(rankRewardinfo.honorRatio * m_bossInfo.honor)).ToString();
            index++;
        }

        for (int i = 0; i < allRewards.Count; ++i)
        {
            var internalId = allRewards[i].internalID;
            // A reward with a zero ratio is hidden here even though the kill row shows it.
            var needShow = internalId != 0 && rankRewardRatios[i] > 0.0f;
            if (!needShow)
                continue;

            if (index >= m_allDamageRewardIcons.Length)
                continue;

            m_allDamageRewardIcons[index].transform.parent.gameObject.SetActive(needShow);

            var item = ConfigManager.inst.DB_Items.GetItem(internalId);
            if (item != null)
            {
                BuilderFactory.Instance.HandyBuild(m_allDamageRewardIcons[index], item.ImagePath, null);
                // Truncated to int: ratio 0.25 with value 10 shows 2.
                m_allDamageRewardCounts[index].text = ((int)(rankRewardRatios[i] * allRewards[i].value)).ToString();
            }

            index++;
        }
    }

    public AllianceBossInfo getAllianceBossInfo()
    {
        return m_bossInfo;
    }

    /// <summary>
    /// True from the start of a flip until the second scale tween is started.
    /// </summary>
    private bool m_playing = false;

    /// <summary>
    /// The info button flips the card from front to back; clicks during a flip are ignored.
    /// </summary>
    public void OnButtonInformationClicked()
    {
        if (m_playing)
            return;

        StartCoroutine(playToggleAnimation(m_rootFront, m_rootBack));
    }

    /// <summary>
    /// Squeezes the card to zero width over 0.3 seconds, swaps the faces while it is invisible,
    /// then scales it back. m_playing is cleared as soon as the scale-back tween is started, not
    /// when that tween ends.
    /// </summary>
    public IEnumerator playToggleAnimation(GameObject previous, GameObject final)
    {
        m_playing = true;
        float time = 0.3f;
        iTween.ScaleTo(gameObject, new Vector3(0.0f, 1.0f, 1.0f), time);
        yield return new WaitForSeconds(time);

        previous.SetActive(false);
        final.SetActive(true);

        iTween.ScaleTo(gameObject, new Vector3(1.0f, 1.0f, 1.0f), time);
        m_playing = false;
    }

    /// <summary>
    /// An unlocked item notifies its listener, which the list dialog uses to highlight only this
    /// item. Then, if the back face is showing and no flip is running, the card flips back to the
    /// front; locked items still flip back.
    /// </summary>
    public void OnClicked()
    {
        if (m_unlocked)
        {
            OnSelect(this);
        }

        if (!m_playing)
        {
            GameObject objectBack = m_rootBack;
            if (objectBack.activeSelf)
            {
                StartCoroutine(playToggleAnimation(m_rootBack, m_rootFront));
            }
        }
    }
}
