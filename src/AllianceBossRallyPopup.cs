/*
 * Popup that shows the currently summoned alliance boss (name, remaining troops, image) and which
 * rewards the kill and the top damage rank grant, with a rally button. UpdateBossRewardInfo builds
 * keyed reward entries (fund at key 0, honor at key 1, items from key 2), then fills the kill and
 * damage icon rows, packing entries with nothing to give out of the way. The rally button opens
 * march allocation when a war rally building exists and the player is in an alliance, shows a
 * warning otherwise, and then closes the popup.
 */
using DB;
using UI;
using UnityEngine;

public class AllianceBossRallyPopup : Popup
{
    /// <summary>
    /// One reward entry: icon path and kill amount; an amount of zero marks an entry that is not
    /// shown.
    /// </summary>
    public class RankRewardPair
    {
        public string rewardImagePath;
        public long rewardCount;
    }

    public UILabel bossName;
    public UILabel bossHP;
    public UITexture bossImage;
    public UITexture[] killRewardTextures;
    public UITexture[] damageRewardTextures;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        UpdateBossRewardInfo();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    /// <summary>
    /// Returns at once without portal data, leaving the popup open; otherwise it closes the popup
    /// after opening either the march dialog or the warning.
    /// </summary>
    public void OnRallyBtnPressed()
    {
        AlliancePortalData pdata = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData();
        if (pdata == null)
            return;

        if (CityManager.inst.GetHighestBuildingLevelFor("war_rally") > 0 && PlayerData.inst.allianceId != 0)
        {
            MarchAllocDlg.Parameter parameter = new MarchAllocDlg.Parameter();
            parameter.location = pdata.Location;
            parameter.marchType = MarchAllocDlg.MarchType.startRabRally;
            parameter.energyCost = 20;
            UIManager.inst.OpenDlg("MarchAllocDlg", parameter, true, true, true);
        }
        else
        {
            // The check result from CanRally is turned into the message text of the warning popup.
            March.MarchSystem.LocalMarchCheckType type = GameEngine.Instance.marchSystem.CanRally(pdata.Location, false);
            UIManager.inst.OpenPopup("SingleButtonPopup", new SingleButtonPopup.Parameter()
            {
                title = Utils.XLAT("id_uppercase_warning"),
                description = GameEngine.Instance.marchSystem.GetCheckTypeMsg(type)
            });
        }
        OnCloseBtnPressed();
    }

    void UpdateBossRewardInfo()
    {
        AllianceBossData bossData = DBManager.inst.DB_AllianceBoss.GetAllianceBossData();
        if (bossData != null)
        {
            // If either the boss data or its config entry is missing, the popup keeps whatever it
            // showed before.
            AllianceBossInfo bossInfo = ConfigManager.inst.DB_AllianceBoss.Get((int)bossData.BossId);
            if (bossInfo != null)
            {
                bossName.text = Utils.XLAT(bossInfo.name);
                bossHP.text = Utils.FormatThousands(bossData.troopsCount.ToString());
                string imagePath = "Texture/AllianceBoss/" + bossInfo.image;
                BuilderFactory.Instance.HandyBuild(bossImage, imagePath, null);

                var allRewards = bossInfo.AllRewards;
                System.Collections.Generic.Dictionary<int, RankRewardPair> rankRewardPairs = new System.Collections.Generic.Dictionary<int, RankRewardPair>();
                rankRewardPairs.Add(0, new RankRewardPair() { rewardImagePath = "Texture/Alliance/alliance_fund", rewardCount = bossInfo.fund });
                rankRewardPairs.Add(1, new RankRewardPair() { rewardImagePath = "Texture/Alliance/alliance_honor", rewardCount = bossInfo.honor });

                // j runs two ahead of i because keys 0 and 1 hold fund and honor. Items missing
                // from DB_Items still get a key, with an empty path and zero count, so later keys
                // stay aligned with the ratio keys.
                for (int i = 0, j = 2; i < allRewards.Count; ++i, ++j)
                {
                    var item = allRewards[i];
                    var itemData = ConfigManager.inst.DB_Items.GetItem(item.internalID);
                    if (itemData == null)
                    {
                        rankRewardPairs.Add(j, new RankRewardPair() { rewardImagePath = string.Empty, rewardCount = 0L });
                        continue;
                    }
                    rankRewardPairs.Add(j, new RankRewardPair() { rewardImagePath = itemData.ImagePath, rewardCount = item.value });
                }

                // i is the slot and j the entry; when an entry's amount is zero, i-- lets the next
                // entry reuse the same slot. Example: fund 100, honor 0 and one item fill slot 0
                // with fund and slot 1 with the item. Once j passes the last entry, the remaining
                // slots are just hidden.
                for (int i = 0, j = 0; i < killRewardTextures.Length; i++, j++)
                {
                    NGUITools.SetActive(killRewardTextures[i].transform.parent.gameObject, false);
                    if (j < rankRewardPairs.Count)
                    {
                        if (rankRewardPairs[j].rewardCount > 0L)
                        {
                            BuilderFactory.Instance.HandyBuild(killRewardTextures[i], rankRewardPairs[j].rewardImagePath, null);
                            NGUITools.SetActive(killRewardTextures[i].transform.parent.gameObject, true);
                        }
                        else
                        {
                            i--;
                        }
                    }
                }

                // Ratios come from the rank 1 row and are keyed like rankRewardPairs: 0 fund, 1
                // honor, 2 to 8 the first to seventh item.
                var rankRewardInfo = ConfigManager.inst.DB_AllianceBossRankReward.GetAllianceBossRewardByRank(1);
                System.Collections.Generic.Dictionary<int, float> rewardRatios = new System.Collections.Generic.Dictionary<int, float>();
                rewardRatios.Add(0, rankRewardInfo.fundRatio);
                rewardRatios.Add(1, rankRewardInfo.honorRatio);
                rewardRatios.Add(2, rankRewardInfo.rewardRatio1);
                rewardRatios.Add(3, rankRewardInfo.rewardRatio2);
                rewardRatios.Add(4, rankRewardInfo.rewardRatio3);
                rewardRatios.Add(5, rankRewardInfo.rewardRatio4);
                rewardRatios.Add(6, rankRewardInfo.rewardRatio5);
                rewardRatios.Add(7, rankRewardInfo.rewardRatio6);
                rewardRatios.Add(8, rankRewardInfo.rewardRatio7);

                for (int i = 0, j = 0; i < damageRewardTextures.Length; i++, j++)
                {
                    NGUITools.SetActive(damageRewardTextures[i].transform.parent.gameObject, false);
                    if (j < rankRewardPairs.Count)
                    {
                        // An entry shows in the damage row only if its amount times the rank 1
                        // ratio is positive; the others are packed out with the same i-- step as
                        // the kill row.
                        if ((rankRewardPairs[j].rewardCount * rewardRatios[j]) > 0.0f)
                        {
                            BuilderFactory.Instance.HandyBuild(damageRewardTextures[i], rankRewardPairs[j].rewardImagePath, null);
                            NGUITools.SetActive(damageRewardTextures[i].transform.parent.gameObject, true);
                        }
                        else
                        {
                            i--;
                        }
                    }
                }
            }
        }
    }
}
