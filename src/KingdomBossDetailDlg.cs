/*
 * Runs the kingdom boss dialog, which shows the boss model and name, reward icons, and the
 * player's damage, rank and attack count, and opens an attack march. OnShow reads the target
 * coordinate, looks up the tile, spawns a preview model and loads the reward textures, then asks
 * the server for the player's counts. The reply fills the count fields and calls UpdateUI for the
 * boss text and button gating, then applies the attack limit. AttackHandler checks march slots and
 * that limit again before opening MarchAllocDlg. OnHide empties the reward items and destroys the
 * preview.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;

using UI;
using UnityEngine;

public class KingdomBossDetailDlg : Dialog
{
    private const string DAMAGE_AWARD_PATH = "Texture/ItemIcons/item_gve_kill_chest_6";
    private const string KILL_AWARD_PATH = "Texture/ItemIcons/item_gve_kill_chest_6";
    private const string AUCTION_AWARD_PATH = "Texture/ItemIcons/icon_iap_gold2";

    public UILabel title;
    public UILabel desc;
    public UITexture monsterIcon;
    public RewardNormalItem[] rewardItems;
    public UILabel spirit;
    public UIButton attackBt;
    public UILabel normalTip;//the monster only can attack in HT
    public UIProgressBar progressBar;
    public UILabel progressDesc;

    public PVEMonsterPreview previewPrefab;

    /// <summary>
    /// This is set only in OnShow. CheckCount, UpdateUI and AttackHandler all read it, so OnShow
    /// must run before them.
    /// </summary>
    private Coordinate _targetLocation;
    private TileData _tileData;
    private GameObject monster;
    private PVEMonsterPreview preview;
    private bool _open = false;

    public UITexture damageAwardImage;
    public UITexture rankAwardImage;
    public UITexture killIAwardmage;
    public UITexture auctionAwardImage;
    public UITexture damageRewardBg;
    public UITexture rankRewardBg;
    public UITexture killRewardBg;
    public UITexture auctionRewardBg;

    public UILabel myHarm;
    public UILabel rankRewardLabel;
    public UILabel myRank;
    public UILabel totalDamage;

    /// <summary>
    /// These are filled from the WorldBoss:getTimes reply and are never reset, so a failed request
    /// leaves the values from the last successful one.
    /// </summary>
    private long _currentCount = 0;
    private long _score = 0;
    private long _rank = 0;
    private long _totalDamage = 0;

    /// <summary>
    /// Counts the reward slots still free for SetRewardItem. OnShow resets it to the number of
    /// rewardItems.
    /// </summary>
    private int _maxReward = 3;

    private void LoadAwardsTextures()
    {
        BuilderFactory.Instance.HandyBuild(damageAwardImage, DAMAGE_AWARD_PATH, null);
        BuilderFactory.Instance.HandyBuild(rankAwardImage, DAMAGE_AWARD_PATH, null);
        BuilderFactory.Instance.HandyBuild(killIAwardmage, DAMAGE_AWARD_PATH, null);
        BuilderFactory.Instance.HandyBuild(auctionAwardImage, AUCTION_AWARD_PATH, null);

        Utils.SetItemNormalBackground(damageRewardBg, 0);
        Utils.SetItemNormalBackground(rankRewardBg, 0);
        Utils.SetItemNormalBackground(killRewardBg, 0);
        Utils.SetItemNormalBackground(auctionRewardBg, 0);
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        var param = orgParam as Parameter;
        if (orgParam != null)
        {
            _targetLocation = param.coordinate;
            _tileData = PVPMapData.MapData.GetReferenceAt(_targetLocation);
        }

        _maxReward = rewardItems.Length;

        // A fresh preview copy is made on every show and destroyed in Clear on hide, so the model
        // lives only while the dialog is open.
        monster = Instantiate(previewPrefab.gameObject) as GameObject;
        NGUITools.SetActive(monster, true);
        preview = monster.GetComponent<PVEMonsterPreview>();
        NGUITools.SetLayer(monster, LayerMask.NameToLayer("UI3D"));
        preview.InitializeCharacter(_tileData);

        spirit.text = ScriptLocalization.Get("pve_monster_uppercase_attack", true);

        rankRewardLabel.text = Utils.XLAT("event_ranking_rewards_name");

        desc.text = string.Empty;
        title.text = string.Empty;

        LoadAwardsTextures();
        // The request goes out last, after the labels have their defaults, because the reply
        // overwrites them.
        CheckCount();
    }

    public void OnViewHelp()
    {

        UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter() { id = "help_worldboss_reward" });
    }

    private void CheckCount()
    {
        Hashtable ht = new Hashtable();
        ht.Add("kingdom_id", _targetLocation.K);
        // The server is asked per kingdom, using the K part of the target coordinate. OnCallBack
        // handles the reply.
        RequestManager.inst.SendRequest("WorldBoss:getTimes", ht, OnCallBack);
    }

    private void OnCallBack(bool success, object result)
    {
        // On failure or an empty reply nothing changes, so the labels keep the defaults set in
        // OnShow.
        if (success && result != null)
        {
            _currentCount = Utils.TryParseLong((result as Hashtable), "times");
            _score = Utils.TryParseLong((result as Hashtable), "score");
            _rank = Utils.TryParseLong((result as Hashtable), "rank");
            _totalDamage = Utils.TryParseLong((result as Hashtable), "total_damage");
            // UpdateUI writes a (0/total) attack label and sets the button from the player's
            // location. The lines after it replace that label with the real count and then set
            // isEnabled by the count, so the count decides the final state.
            UpdateUI();
            // Falls back to 10 when the attack_worldboss_num_max config entry is missing. UpdateUI
            // and AttackHandler repeat the same fallback.
            int totalCount = 10;
            GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("attack_worldboss_num_max");
            if (info != null)
            {
                totalCount = info.ValueInt;
            }

            spirit.text = ScriptLocalization.Get("pve_monster_uppercase_attack", true) + "    (" + _currentCount + "/" + totalCount + ")";

            // For example, 10 attacks used of a limit of 10 turns the label red and disables the
            // button, while 9 of 10 leaves it white and enabled.
            if (_currentCount >= totalCount)
            {
                spirit.color = Color.red;
                attackBt.isEnabled = false;
            }
            else
            {
                spirit.color = Color.white;
                attackBt.isEnabled = true;
            }

            myHarm.text = Utils.XLAT("leaderboards_your_damage") + _score.ToString();
            myRank.text = Utils.XLAT("leader_board_rank") + _rank.ToString();

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("0", _totalDamage.ToString());
            // The total damage goes in as parameter "0" of the localized status string.
            totalDamage.text = ScriptLocalization.GetWithPara("event_kingdom_giant_damage_status", param, true);
        }
    }

    public void OnCloseHandler()
    {
        UIManager.inst.CloseDlg();
    }

    private void Clear()
    {
        for (int i = 0; i < rewardItems.Length; ++i)
        {
            rewardItems[i].Clear();
        }
        Destroy(monster);
        preview = null;
    }

    private void UpdateUI()
    {
        if (_tileData == null)
        {
            return;
        }

        // A foreigner outside PVPMap.InHeitudi, or a player whose city is in a different kingdom
        // from the target, gets the button hidden and normalTip shown instead.
        if ((PVPSystem.Instance.Map.IsForeigner() && !PVPMap.InHeitudi(_targetLocation))
            || PlayerData.inst.playerCityData.cityLocation.K != _targetLocation.K)
        {
            attackBt.isEnabled = false;
            NGUITools.SetActive(attackBt.gameObject, false);
            NGUITools.SetActive(normalTip.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(attackBt.gameObject, true);
            NGUITools.SetActive(normalTip.gameObject, false);
            attackBt.isEnabled = _tileData.Location.K == PlayerData.inst.playerCityData.cityLocation.K;
        }

        var bossData = _tileData.KingdomBossData;
        KingdomBossStaticInfo kingdomBossStaticInfo = ConfigManager.inst.DB_KingdomBoss.GetItem(bossData.configId);

        if (kingdomBossStaticInfo != null)
        {
            int level = kingdomBossStaticInfo.BossLevel;
            //get boss description
            desc.text = kingdomBossStaticInfo.GetTalk();

            if (title != null)
            {
                string text = kingdomBossStaticInfo.LocalName;
                title.text = Utils.XLAT("id_lv") + level + " " + text;
            }

            int totalCount = 10;
            GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("attack_worldboss_num_max");
            if (info != null)
            {
                totalCount = info.ValueInt;
            }

            int maxCount = 0;
            spirit.text = ScriptLocalization.Get("pve_monster_uppercase_attack", true) + "    (" + maxCount + "/" + totalCount + ")";
        }
    }

    private void SetRewardItem(Reward reward)
    {
        if (reward == null)
        {
            return;
        }

        List<Reward.RewardsValuePair> list = reward.GetRewards();

        // Each filled slot lowers _maxReward by one. For example, with 3 slots and 5 rewards,
        // slots 0 to 2 are filled and rewards 3 and 4 are skipped.
        for (int i = 0; i < list.Count; i++)
        {
            Reward.RewardsValuePair item = list[i];
            if (_maxReward != 0)
            {
                if (i < rewardItems.Length)
                {
                    ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(item.internalID);
                    rewardItems[i].SetData(RewardNormalItem.RewardType.item, info.LocName, info.ImagePath);
                    --_maxReward;
                }
            }
        }

    }

    public void AttackHandler()
    {
        // The march slot check comes first. When every slot is in use, the standard max-slot
        // message is shown and the attack count is never checked.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount() >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }

        int totalCount = 10;
        GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("attack_worldboss_num_max");
        if (info != null)
        {
            totalCount = info.ValueInt;
        }

        // This uses the count from the last successful reply. Before any reply it is still 0.
        if (_currentCount >= totalCount)
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("monster_attack_not_enough_stamina_description", true));
        }
        else
        {
            // The march dialog gets the boss coordinate, the worldBossAttack type and an energy
            // cost of 0.
            UIManager.inst.OpenDlg("MarchAllocDlg", new MarchAllocDlg.Parameter()
            {
                location = _targetLocation,
                marchType = MarchAllocDlg.MarchType.worldBossAttack,
                energyCost = 0,
            }, true, true, true);
        }
    }

    /// <summary>
    /// Clear empties the reward slots and destroys the preview model made in OnShow.
    /// </summary>
    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        Clear();
    }

    /// <summary>
    /// Carries the map coordinate of the boss tile, which is the only field OnShow reads.
    /// </summary>
    public new class Parameter : Dialog.DialogParameter
    {
        public Coordinate coordinate;
    }
}
