using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The static game data. LoadAll reads the config files that the loading downloaded
/// (LoadConfigFilesState keeps each at NetApi.BuildLocalPath(name)) into the tables, first when the
/// tables are first asked for; a file that is missing leaves its table empty, so its lookups find
/// nothing.
/// </summary>
public class ConfigManager
{
    private static ConfigManager _inst;

    public static ConfigManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new ConfigManager();
                _inst.LoadAll();
            }
            return _inst;
        }
    }

    public ConfigGameConfig DB_GameConfig = new ConfigGameConfig();
    public ConfigItems DB_Items = new ConfigItems();
    public ConfigNPC DB_NPC = new ConfigNPC();
    public ConfigHelp DB_Help = new ConfigHelp();
    public ConfigNotifications DB_Notifications = new ConfigNotifications();
    public ConfigBuilding DB_Building = new ConfigBuilding();
    public ConfigUnit_Statistics DB_Unit_Statistics = new ConfigUnit_Statistics();
    public ConfigVIP_Level DB_VIP_Level = new ConfigVIP_Level();
    public ConfigMoreGame DB_MoreGame = new ConfigMoreGame();

    public ConfigIAPPackage DB_IAPPackage = new ConfigIAPPackage();
    public ConfigIAPPackageGroup DB_IAPPackageGroup = new ConfigIAPPackageGroup();
    public ConfigIAPRewards DB_IAPRewards = new ConfigIAPRewards();
    public ConfigIAPPlatform DB_IAPPlatform = new ConfigIAPPlatform();
    public ConfigIAPPlatformNew DB_IAPPlatform_New = new ConfigIAPPlatformNew();
    public ConfigIAPFakePrice DB_IAPPrice = new ConfigIAPFakePrice();
    public ConfigAnniversaryIapMain DB_AnniversaryIapMain = new ConfigAnniversaryIapMain();

    public ConfigDiceGroup DB_DiceGroup = new ConfigDiceGroup();
    public ConfigDiceScoreBox DB_DiceScoreBox = new ConfigDiceScoreBox();
    public ConfigLuckyArcherStepCost DB_LuckyArcherStepCost = new ConfigLuckyArcherStepCost();
    public ConfigLuckyArcherGroup DB_LuckyArcherGroup = new ConfigLuckyArcherGroup();

    public ConfigCallbackNumberReward DB_CallbackNumberReward = new ConfigCallbackNumberReward();
    public ConfigCallbackActiveReward DB_CallbackActiveReward = new ConfigCallbackActiveReward();
    public ConfigReturnLoginRewards DB_ReturnLoginRewards = new ConfigReturnLoginRewards();
    public ConfigReturnDailyActiveRewards DB_ReturnDailyActiveRewards = new ConfigReturnDailyActiveRewards();

    public ConfigAbyssCollectReward DB_AbyssCollectReward = new ConfigAbyssCollectReward();
    public ConfigAbyssCost DB_AbyssTeleport = new ConfigAbyssCost();
    public ConfigAbyssCost DB_AbyssSpeedUp = new ConfigAbyssCost();

    public ConfigAllianceBuildings DB_AllianceBuildings = new ConfigAllianceBuildings();
    public ConfigAllianceBanner DB_AllianceBanner = new ConfigAllianceBanner();
    public ConfigAllianceCelebrationMain DB_AllianceCelebrationMain = new ConfigAllianceCelebrationMain();
    public ConfigAllianceCelebrationReward DB_AllianceCelebrationReward = new ConfigAllianceCelebrationReward();

    public ConfigProperties DB_Properties = new ConfigProperties();
    public ConfigBenefitCalc DB_BenefitCalc = new ConfigBenefitCalc();
    public ConfigDragonEmblem DB_DragonEmblem = new ConfigDragonEmblem();
    public ConfigShop DB_Shop = new ConfigShop();
    public ConfigArtifact DB_Artifact = new ConfigArtifact();
    public ConfigArtifactShop DB_ArtifactShop = new ConfigArtifactShop();

    public ConfigAllianceBoss DB_AllianceBoss = new ConfigAllianceBoss();
    public ConfigAllianceBossRankReward DB_AllianceBossRankReward = new ConfigAllianceBossRankReward();
    public ConfigEquipmentGem DB_EquipmentGem = new ConfigEquipmentGem();
    public ConfigEquipmentGemHandbook DB_GemHandbook = new ConfigEquipmentGemHandbook();
    public ConfigEquipmentGemHandbookSort DB_GemHandbookSort = new ConfigEquipmentGemHandbookSort();
    public ConfigHeroTalentActive DB_HeroTalentActive = new ConfigHeroTalentActive();
    public ConfigTalentTree DB_TalentTree = new ConfigTalentTree();
    public ConfigPlayerTalent DB_PlayerTalent = new ConfigPlayerTalent();
    public ConfigMerlinTrialsMain DB_MerlinTrialsMain = new ConfigMerlinTrialsMain();
    public ConfigVerificationReward DB_VerificationReward = new ConfigVerificationReward();
    public ConfigLordTitleMain DB_LordTitleMain = new ConfigLordTitleMain();
    public ConfigDragonKnightTalent DB_DragonKnightTalent = new ConfigDragonKnightTalent();
    public ConfigAchievement DB_Achievement = new ConfigAchievement();
    public ConfigAchievementMain DB_AchievementMain = new ConfigAchievementMain();
    private ConfigEquipmentMain _heroEquipmentMain = new ConfigEquipmentMain();
    private ConfigEquipmentMain _dragonKnightEquipmentMain = new ConfigEquipmentMain();
    private ConfigEquipmentScroll _heroEquipmentScroll = new ConfigEquipmentScroll();
    private ConfigEquipmentScroll _dragonKnightEquipmentScroll = new ConfigEquipmentScroll();
    private ConfigEquipmentScrollChip _heroEquipmentScrollChip = new ConfigEquipmentScrollChip();
    private ConfigEquipmentScrollChip _dragonKnightEquipmentScrollChip = new ConfigEquipmentScrollChip();
    private ConfigEquipmentScrollChipCombine _heroEquipmentScrollChipCombine = new ConfigEquipmentScrollChipCombine();
    private ConfigEquipmentScrollChipCombine _dragonKnightEquipmentScrollChipCombine = new ConfigEquipmentScrollChipCombine();
    private ConfigEquipmentProperty _heroEquipmentProperty = new ConfigEquipmentProperty();
    private ConfigEquipmentProperty _dragonKnightEquipmentProperty = new ConfigEquipmentProperty();

    /// <summary>
    /// The config file of each table and the table's BuildDB.
    /// </summary>
    private Dictionary<string, Action<object>> Files()
    {
        Dictionary<string, Action<object>> files = new Dictionary<string, Action<object>>();
        files.Add("game_config.json", DB_GameConfig.BuildDB);
        files.Add("item.json", DB_Items.BuildDB);
        files.Add("npc.json", DB_NPC.BuildDB);
        files.Add("help.json", DB_Help.BuildDB);
        files.Add("notification.json", DB_Notifications.BuildDB);
        files.Add("building.json", DB_Building.BuildDB);
        files.Add("unit_statistics.json", DB_Unit_Statistics.BuildDB);
        files.Add("vip_level.json", DB_VIP_Level.BuildDB);
        files.Add("more_game.json", DB_MoreGame.BuildDB);
        files.Add("iap_package.json", DB_IAPPackage.BuildDB);
        files.Add("iap_package_group.json", DB_IAPPackageGroup.BuildDB);
        files.Add("iap_rewards.json", DB_IAPRewards.BuildDB);
        files.Add("iap_platform_legacy.json", DB_IAPPlatform.BuildDB);
        files.Add("iap_platform.json", DB_IAPPlatform_New.BuildDB);
        files.Add("iap_price_default.json", DB_IAPPrice.BuildDB);
        files.Add("anniversary_iap_main.json", DB_AnniversaryIapMain.BuildDB);
        files.Add("dice_group.json", DB_DiceGroup.BuildDB);
        files.Add("dice_score_box.json", DB_DiceScoreBox.BuildDB);
        files.Add("lucky_archer_step_cost.json", DB_LuckyArcherStepCost.BuildDB);
        files.Add("lucky_archer_group.json", DB_LuckyArcherGroup.BuildDB);
        files.Add("callback_number_reward.json", DB_CallbackNumberReward.BuildDB);
        files.Add("callback_active_reward.json", DB_CallbackActiveReward.BuildDB);
        files.Add("return_login_reward.json", DB_ReturnLoginRewards.BuildDB);
        files.Add("return_daily_active_reward.json", DB_ReturnDailyActiveRewards.BuildDB);
        files.Add("abyss_collect_reward.json", DB_AbyssCollectReward.BuildDB);
        files.Add("abyss_teleport.json", DB_AbyssTeleport.BuildDB);
        files.Add("abyss_speedup.json", DB_AbyssSpeedUp.BuildDB);
        files.Add("alliance_buildings.json", DB_AllianceBuildings.BuildDB);
        files.Add("alliance_banner.json", DB_AllianceBanner.BuildDB);
        files.Add("alliance_celebration_main.json", DB_AllianceCelebrationMain.BuildDB);
        files.Add("alliance_celebration_reward.json", DB_AllianceCelebrationReward.BuildDB);
        files.Add("properties.json", DB_Properties.BuildDB);
        files.Add("benefit_calc.json", DB_BenefitCalc.BuildDB);
        files.Add("dragon_emblem.json", DB_DragonEmblem.BuildDB);
        files.Add("shop.json", DB_Shop.BuildDB);
        files.Add("artifact.json", DB_Artifact.BuildDB);
        files.Add("artifact_shop.json", DB_ArtifactShop.BuildDB);
        files.Add("alliance_boss.json", DB_AllianceBoss.BuildDB);
        files.Add("alliance_boss_rank_reward.json", DB_AllianceBossRankReward.BuildDB);
        files.Add("equipment_gem.json", DB_EquipmentGem.BuildDB);
        files.Add("equipment_gem_handbook.json", DB_GemHandbook.BuildDB);
        files.Add("equipment_gem_handbook_sort.json", DB_GemHandbookSort.BuildDB);
        files.Add("hero_talent_active.json", DB_HeroTalentActive.BuildDB);
        files.Add("talent_tree.json", DB_TalentTree.BuildDB);
        files.Add("player_talent.json", DB_PlayerTalent.BuildDB);
        files.Add("merlin_trials_main.json", DB_MerlinTrialsMain.BuildDB);
        files.Add("verification_reward.json", DB_VerificationReward.BuildDB);
        files.Add("lord_title_main.json", DB_LordTitleMain.BuildDB);
        files.Add("dragon_knight_talent.json", DB_DragonKnightTalent.BuildDB);
        files.Add("achievement.json", DB_Achievement.BuildDB);
        files.Add("achievement_main.json", DB_AchievementMain.BuildDB);
        files.Add("equipment_main.json", _heroEquipmentMain.BuildDB);
        files.Add("dk_equipment_main.json", _dragonKnightEquipmentMain.BuildDB);
        files.Add("equipment_scroll.json", _heroEquipmentScroll.BuildDB);
        files.Add("dk_equipment_scroll.json", _dragonKnightEquipmentScroll.BuildDB);
        files.Add("equipment_scroll_chip.json", _heroEquipmentScrollChip.BuildDB);
        files.Add("dk_equipment_scroll_chip.json", _dragonKnightEquipmentScrollChip.BuildDB);
        files.Add("equipment_scroll_chip_combine.json", _heroEquipmentScrollChipCombine.BuildDB);
        files.Add("dk_equipment_scroll_chip_combine.json", _dragonKnightEquipmentScrollChipCombine.BuildDB);
        files.Add("equipment_property.json", _heroEquipmentProperty.BuildDB);
        files.Add("dk_equipment_property.json", _dragonKnightEquipmentProperty.BuildDB);
        return files;
    }

    /// <summary>
    /// Reads every config file into its table, replacing what the table held.
    /// </summary>
    public void LoadAll()
    {
        foreach (KeyValuePair<string, Action<object>> file in Files())
        {
            string path = NetApi.inst.BuildLocalPath(file.Key);
            if (!File.Exists(path))
            {
                Debug.LogWarning("ConfigManager: no config file " + file.Key);
                file.Value(null);
                continue;
            }
            file.Value(Utils.Json2Object(File.ReadAllText(path), true));
        }
    }

    // Two callers name the building and game setting tables with a leading underscore.

    public ConfigBuilding _DB_Building
    {
        get { return DB_Building; }
    }

    public ConfigGameConfig _DB_GameConfig
    {
        get { return DB_GameConfig; }
    }

    /// <summary>
    /// The equipment table of a bag; the dragon knight has its own, every other bag uses the hero's.
    /// </summary>
    public ConfigEquipmentMain GetEquipmentMain(BagType bagType)
    {
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentMain : _heroEquipmentMain;
    }

    // Like GetEquipmentMain: the dragon knight's bag has its own tables, every other bag the hero's.

    public ConfigEquipmentScroll GetEquipmentScroll(BagType bagType)
    {
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentScroll : _heroEquipmentScroll;
    }

    public ConfigEquipmentScrollChip GetEquipmentScrollChip(BagType bagType)
    {
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentScrollChip : _heroEquipmentScrollChip;
    }

    public ConfigEquipmentScrollChipCombine GetEquipmentScrollChipCombine(BagType bagType)
    {
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentScrollChipCombine : _heroEquipmentScrollChipCombine;
    }

    public ConfigEquipmentProperty GetEquipmentProperty(BagType bagType)
    {
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentProperty : _heroEquipmentProperty;
    }
}
