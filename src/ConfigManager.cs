/*
 * Keeps one instance of every config table in a field, creates the single shared manager on first
 * access and fills each table from its JSON file. Files pairs each file name with the BuildDB of
 * the table that owns it, and LoadAll walks those pairs, turns each file's text into an object and
 * hands it to that BuildDB. The equipment tables exist twice, one set for the hero and one for the
 * dragon knight. They are reached only through the BagType methods at the end, which pick the set.
 * Callers reach every table through inst, so the first read of inst pays for loading all the
 * files.
 */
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
    /// <summary>
    /// The shared instance. It is null until inst is first read, and nothing here sets it back to
    /// null, so the loaded tables stay for the rest of the run.
    /// </summary>
    private static ConfigManager _inst;

    /// <summary>
    /// Lazy accessor used by every caller that needs a table.
    /// </summary>
    public static ConfigManager inst
    {
        get
        {
            // Only the first read constructs and loads. Every later read returns the same object
            // without touching the files again, so reloading means calling LoadAll directly.
            if (_inst == null)
            {
                // The instance is stored before LoadAll runs. If a BuildDB reads
                // ConfigManager.inst while loading, it gets this same, partly filled manager
                // instead of starting a second construction and load.
                _inst = new ConfigManager();
                _inst.LoadAll();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Every table field below, except DB_AllianceQuest, is created by its initializer, so it is
    /// never null. The fields are public and writable, and Files binds whatever object a field
    /// holds at the moment Files runs.
    /// </summary>
    public ConfigGameConfig DB_GameConfig = new ConfigGameConfig();
    /// <summary>
    /// Fed from item.json. ConfigItems finds items by string id or by internal id.
    /// </summary>
    public ConfigItems DB_Items = new ConfigItems();
    public ConfigNPC DB_NPC = new ConfigNPC();
    public ConfigHelp DB_Help = new ConfigHelp();
    public ConfigNotifications DB_Notifications = new ConfigNotifications();
    public ConfigBuilding DB_Building = new ConfigBuilding();
    public ConfigUnit_Statistics DB_Unit_Statistics = new ConfigUnit_Statistics();
    public ConfigVIP_Level DB_VIP_Level = new ConfigVIP_Level();
    public ConfigMoreGame DB_MoreGame = new ConfigMoreGame();
    public ConfigPlayerProfile DB_PlayerProfile = new ConfigPlayerProfile();

    /// <summary>
    /// The store tables: packages, package groups, reward groups, the two platform tables that map
    /// a pay_id to a store product, and the default prices.
    /// </summary>
    public ConfigIAPPackage DB_IAPPackage = new ConfigIAPPackage();
    public ConfigIAPPackageGroup DB_IAPPackageGroup = new ConfigIAPPackageGroup();
    public ConfigIAPRewards DB_IAPRewards = new ConfigIAPRewards();
    /// <summary>
    /// DB_IAPPlatform is filled from iap_platform_legacy.json and DB_IAPPlatform_New from
    /// iap_platform.json. Field names and file names do not match word for word, so check Files
    /// before swapping them.
    /// </summary>
    public ConfigIAPPlatform DB_IAPPlatform = new ConfigIAPPlatform();
    public ConfigIAPPlatformNew DB_IAPPlatform_New = new ConfigIAPPlatformNew();
    /// <summary>
    /// DB_IAPPrice is a ConfigIAPFakePrice, loaded from iap_price_default.json.
    /// </summary>
    public ConfigIAPFakePrice DB_IAPPrice = new ConfigIAPFakePrice();
    public ConfigAnniversaryIapMain DB_AnniversaryIapMain = new ConfigAnniversaryIapMain();
    public ConfigIAPDragonPhantom DB_IAPDragonPhantom = new ConfigIAPDragonPhantom();
    public ConfigIAPGold DB_IAPGold = new ConfigIAPGold();
    public ConfigIAPMonthCard DB_IAPMonthCard = new ConfigIAPMonthCard();

    public ConfigDiceGroup DB_DiceGroup = new ConfigDiceGroup();
    public ConfigDiceScoreBox DB_DiceScoreBox = new ConfigDiceScoreBox();
    public ConfigLuckyArcherStepCost DB_LuckyArcherStepCost = new ConfigLuckyArcherStepCost();
    public ConfigLuckyArcherGroup DB_LuckyArcherGroup = new ConfigLuckyArcherGroup();
    public ConfigLuckyArcherRewards DB_LuckyArcherRewards = new ConfigLuckyArcherRewards();

    public ConfigCallbackNumberReward DB_CallbackNumberReward = new ConfigCallbackNumberReward();
    public ConfigCallbackActiveReward DB_CallbackActiveReward = new ConfigCallbackActiveReward();
    public ConfigReturnLoginRewards DB_ReturnLoginRewards = new ConfigReturnLoginRewards();
    public ConfigReturnDailyActiveRewards DB_ReturnDailyActiveRewards = new ConfigReturnDailyActiveRewards();

    public ConfigAbyssCollectReward DB_AbyssCollectReward = new ConfigAbyssCollectReward();
    /// <summary>
    /// DB_AbyssTeleport and DB_AbyssSpeedUp share the ConfigAbyssCost type but are separate
    /// instances. Each is filled from its own file (abyss_teleport.json and abyss_speedup.json), so
    /// their rows never mix.
    /// </summary>
    public ConfigAbyssCost DB_AbyssTeleport = new ConfigAbyssCost();
    public ConfigAbyssCost DB_AbyssSpeedUp = new ConfigAbyssCost();

    public ConfigAllianceBuildings DB_AllianceBuildings = new ConfigAllianceBuildings();
    public ConfigParliamentHero DB_ParliamentHero = new ConfigParliamentHero();
    public ConfigParliament DB_Parliament = new ConfigParliament();
    public ConfigAllianceBanner DB_AllianceBanner = new ConfigAllianceBanner();
    public ConfigAllianceCelebrationMain DB_AllianceCelebrationMain = new ConfigAllianceCelebrationMain();
    public ConfigAllianceCelebrationReward DB_AllianceCelebrationReward = new ConfigAllianceCelebrationReward();
    public ConfigAllianceHeroHallShop DB_AllianceHeroHallShop = new ConfigAllianceHeroHallShop();
    public ConfigAllianceHeroHallCategory DB_AllianceHeroHallCategory = new ConfigAllianceHeroHallCategory();
    public ConfigAllianceHeroHallSmelter DB_AllianceHeroHallSmelter = new ConfigAllianceHeroHallSmelter();
    public ConfigAllianceCelebrationScore DB_AllianceCelebrationScore = new ConfigAllianceCelebrationScore();
    /// <summary>
    /// The kingdom boss reward bands and the boss table, loaded from kingdom_boss_reward.json and
    /// kingdom_boss.json.
    /// </summary>
    public ConfigKingdomBossReward DB_KingdomBossReward = new ConfigKingdomBossReward();
    public ConfigKingdomBoss DB_KingdomBoss = new ConfigKingdomBoss();
    public ConfigAbyssRankReward DB_AbyssRankReward = new ConfigAbyssRankReward();
    public ConfigLordTitleSort DB_LordTitleSort = new ConfigLordTitleSort();
    public ConfigGift_Level DB_Gift_Level = new ConfigGift_Level();
    public ConfigToast DB_Toast = new ConfigToast();
    public ConfigWonderPackage DB_WonderPackage = new ConfigWonderPackage();
    public ConfigDragonKnightTalentBuff DBDragonKnightTalentBuff = new ConfigDragonKnightTalentBuff();

    public ConfigProperties DB_Properties = new ConfigProperties();
    public ConfigBenefitCalc DB_BenefitCalc = new ConfigBenefitCalc();
    public ConfigDragonEmblem DB_DragonEmblem = new ConfigDragonEmblem();
    public ConfigDragonEmblemSlot DB_DragonEmblemSlot = new ConfigDragonEmblemSlot();
    public ConfigDragonSkillMain DB_ConfigDragonSkillMain = new ConfigDragonSkillMain();
    public ConfigDragonSkillGroup DB_ConfigDragonSkillGroup = new ConfigDragonSkillGroup();
    public ConfigAltarSummonRewardMain DB_ConfigAltarSummonRewardMain = new ConfigAltarSummonRewardMain();
    public ConfigDragon DB_ConfigDragon = new ConfigDragon();
    public ConfigDragonTendencyBoost DB_ConfigDragonTendencyBoost = new ConfigDragonTendencyBoost();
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
    public ConfigMerlinTrialsShopSpecific DB_MerlinTrialsShopSpecific = new ConfigMerlinTrialsShopSpecific();
    // Merlin trials and tower, kingdom (G3)
    public ConfigMerlinTrialsGroup DB_MerlinTrialsGroup = new ConfigMerlinTrialsGroup();
    public ConfigMerlinTrialsShop DB_MerlinTrialsShop = new ConfigMerlinTrialsShop();
    public ConfigFestivalVisit DB_FestivalVisit = new ConfigFestivalVisit();
    public ConfigMonsterDisplay DB_MonsterDisplay = new ConfigMonsterDisplay();
    public ConfigWonderTitle DB_WonderTitle = new ConfigWonderTitle();
    /// <summary>
    /// ConfigKingdomTaskReward overrides BuildDB to fill its id and amount arrays and to sort the
    /// phases by score. Its rows and its sorted list are ready only after kingdom_task_reward.json
    /// has gone through LoadAll.
    /// </summary>
    public ConfigKingdomTaskReward DB_KingdomTaskReward = new ConfigKingdomTaskReward();
    public ConfigKingdomBuff DB_KingdomBuff = new ConfigKingdomBuff();
    public ConfigFestivalActives DB_FestivalActives = new ConfigFestivalActives();
    /// <summary>
    /// ConfigMagicTowerShop.GetWithLayer reads this table through inst at query time to match shop
    /// rows to floor levels. If magic_tower_main.json did not load, every floor lookup fails and
    /// that method returns an empty list.
    /// </summary>
    public ConfigMagicTowerMain DB_MagicTowerMain = new ConfigMagicTowerMain();
    public ConfigMagicTowerShop DB_MagicTowerShop = new ConfigMagicTowerShop();
    public ConfigVerificationReward DB_VerificationReward = new ConfigVerificationReward();
    public ConfigLordTitleMain DB_LordTitleMain = new ConfigLordTitleMain();
    public ConfigDragonKnightTalent DB_DragonKnightTalent = new ConfigDragonKnightTalent();
    // Dragon knight, dungeon and arena (G5)
    public ConfigDragonKnightSkill DB_DragonKnightSkill = new ConfigDragonKnightSkill();
    public ConfigDungeonRankingReward DB_DungeonRankingReward = new ConfigDungeonRankingReward();
    public ConfigDKArenaTitleReward DB_DKArenaTitleReward = new ConfigDKArenaTitleReward();
    public ConfigLegendSkill DB_LegendSkill = new ConfigLegendSkill();
    public ConfigLegend DB_Legend = new ConfigLegend();
    public ConfigDragonKnightLevel DB_DragonKnightLevel = new ConfigDragonKnightLevel();
    public ConfigDragonKnightTalentActive DB_DragonKnightTalentActive = new ConfigDragonKnightTalentActive();
    public ConfigDragonKnightItem DB_DragonKnightItem = new ConfigDragonKnightItem();
    public ConfigDragonKnightTalentTree DB_DragonKnightTalentTree = new ConfigDragonKnightTalentTree();
    public ConfigDragonKnightMonster DB_DragonKnightMonster = new ConfigDragonKnightMonster();
    // End of dragon knight, dungeon and arena (G5)
    // Quests and events (G1)
    public ConfigQuest DB_Quest = new ConfigQuest();
    public ConfigQuestGroup DB_QuestGroup = new ConfigQuestGroup();
    public ConfigQuestLinkHud DB_QuestLinkHud = new ConfigQuestLinkHud();
    public ConfigDiceMain DB_DiceMain = new ConfigDiceMain();
    public ConfigFallenKnightMain DB_FallenKnightMain = new ConfigFallenKnightMain();
    /// <summary>Not loaded from a file: null until the client creates it (alliance quests).</summary>
    public ConfigAllianceQuest DB_AllianceQuest;
    public ConfigActivityPriority DB_ActivityPriority = new ConfigActivityPriority();
    public ConfigFallenKnightDifficult DB_FallenKnightDifficult = new ConfigFallenKnightDifficult();
    public ConfigFallenKnightScoreReq DB_FallenKnightScoreReq = new ConfigFallenKnightScoreReq();
    public ConfigFallenKnightRankReward DB_FallenKnightRankReward = new ConfigFallenKnightRankReward();
    /// <summary>
    /// Filled from lookup.json. ConfigLookup's indexer and Contains read it by key.
    /// </summary>
    public ConfigLookup DB_Lookup = new ConfigLookup();
    public ConfigHero_Equipment DB_Hero_Equipment = new ConfigHero_Equipment();
    public ConfigDropMain DB_DropMain = new ConfigDropMain();
    public ConfigSignIn DB_SignIn = new ConfigSignIn();
    public ConfigActivityMain DB_ActivityMain = new ConfigActivityMain();
    public ConfigActivityMainSub DB_ActivityMainSub = new ConfigActivityMainSub();
    public ConfigActivityReward DB_ActivityReward = new ConfigActivityReward();
    public ConfigActivityRequirement DB_ActivityRequirement = new ConfigActivityRequirement();
    public ConfigActivityRankReward DB_ActivityRankReward = new ConfigActivityRankReward();
    public ConfigTavernWheelGrade DB_TavernWheelGrade = new ConfigTavernWheelGrade();
    public ConfigTavernWheelMain DB_TavernWheelMain = new ConfigTavernWheelMain();
    public ConfigParliamentHeroSummonGroup DB_ParliamentHeroSummonGroup = new ConfigParliamentHeroSummonGroup();
    // End of quests and events (G1)
    // Alliance war and alliance buildings (G7)
    public ConfigAllianceWarScoreReward DB_AllianceWarScoreReward = new ConfigAllianceWarScoreReward();
    public ConfigAlliance_Level DB_Alliance_Level = new ConfigAlliance_Level();
    public ConfigAllianceWarfareInitBenefit DB_AllianceWarfareInitBenefit = new ConfigAllianceWarfareInitBenefit();
    public ConfigWorldBoss DB_WorldBoss = new ConfigWorldBoss();
    public ConfigGveBoss DB_GveBoss = new ConfigGveBoss();
    // End of alliance war and alliance buildings (G7)
    // City buildings (G4)
    public ConfigWishWell DB_WishWell = new ConfigWishWell();
    public ConfigBoosts DB_Boosts = new ConfigBoosts();
    public ConfigBuildingIdle DB_BuildingIdle = new ConfigBuildingIdle();
    public ConfigBuildingIdleCommon DB_BuildingIdleCommon = new ConfigBuildingIdleCommon();
    public ConfigBuildingGloryMain DB_BuildingGloryMain = new ConfigBuildingGloryMain();
    public ConfigTreasury DB_Treasury = new ConfigTreasury();
    // End of city buildings (G4)
    // Alliance screens and world map (G6)
    public ConfigActivityMainSub DB_AllianceActivityMainSub = new ConfigActivityMainSub();
    public ConfigAllianceActivityReward DB_AllianceActivityReward = new ConfigAllianceActivityReward();
    public Config_AllianceWarRewards DB_AllianceWarRewards = new Config_AllianceWarRewards();
    public ConfigWorldEncount DB_WorldEncount = new ConfigWorldEncount();
    public ConfigTempleSkill DB_TempleSkill = new ConfigTempleSkill();
    // End of alliance screens and world map (G6)
    public ConfigAchievement DB_Achievement = new ConfigAchievement();
    public ConfigAchievementMain DB_AchievementMain = new ConfigAchievementMain();
    /// <summary>
    /// The equipment tables come in pairs of one type, one for the hero and one for the dragon
    /// knight. They are private so callers go through the BagType methods below, which pick the
    /// pair member. The hero's member reads an equipment_*.json file and the dragon knight's the
    /// matching dk_equipment_*.json file.
    /// </summary>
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
    private ConfigEquipmentSuitEnhance _heroEquipmentSuitEnhance = new ConfigEquipmentSuitEnhance();
    private ConfigEquipmentSuitEnhance _dragonKnightEquipmentSuitEnhance = new ConfigEquipmentSuitEnhance();

    /// <summary>
    /// The config file of each table and the table's BuildDB.
    /// </summary>
    private Dictionary<string, Action<object>> Files()
    {
        // A new dictionary is built on each call. Each method group such as DB_Items.BuildDB
        // becomes a delegate bound to the object the field holds right then, so a field replaced
        // after construction is picked up by the next LoadAll.
        Dictionary<string, Action<object>> files = new Dictionary<string, Action<object>>();
        // Dictionary.Add throws ArgumentException for a file name already present, so each file
        // may appear once. A repeated name makes Files throw, and with it LoadAll and the first
        // read of inst, before any table is loaded.
        files.Add("game_config.json", DB_GameConfig.BuildDB);
        files.Add("item.json", DB_Items.BuildDB);
        files.Add("npc.json", DB_NPC.BuildDB);
        files.Add("help.json", DB_Help.BuildDB);
        files.Add("notification.json", DB_Notifications.BuildDB);
        files.Add("building.json", DB_Building.BuildDB);
        files.Add("unit_statistics.json", DB_Unit_Statistics.BuildDB);
        files.Add("vip_level.json", DB_VIP_Level.BuildDB);
        files.Add("more_game.json", DB_MoreGame.BuildDB);
        files.Add("player_profile.json", DB_PlayerProfile.BuildDB);
        files.Add("iap_package.json", DB_IAPPackage.BuildDB);
        files.Add("iap_package_group.json", DB_IAPPackageGroup.BuildDB);
        files.Add("iap_rewards.json", DB_IAPRewards.BuildDB);
        // The legacy file feeds the per-platform table that ConfigIAPPlatform.Get searches by
        // store. iap_platform.json feeds the table that maps a pay_id to one product id per
        // project.
        files.Add("iap_platform_legacy.json", DB_IAPPlatform.BuildDB);
        files.Add("iap_platform.json", DB_IAPPlatform_New.BuildDB);
        files.Add("iap_price_default.json", DB_IAPPrice.BuildDB);
        files.Add("anniversary_iap_main.json", DB_AnniversaryIapMain.BuildDB);
        files.Add("iap_dragon_phantom.json", DB_IAPDragonPhantom.BuildDB);
        files.Add("iap_gold.json", DB_IAPGold.BuildDB);
        files.Add("iap_monthcard.json", DB_IAPMonthCard.BuildDB);
        files.Add("dice_group.json", DB_DiceGroup.BuildDB);
        files.Add("dice_score_box.json", DB_DiceScoreBox.BuildDB);
        files.Add("lucky_archer_step_cost.json", DB_LuckyArcherStepCost.BuildDB);
        files.Add("lucky_archer_group.json", DB_LuckyArcherGroup.BuildDB);
        files.Add("lucky_archer_rewards.json", DB_LuckyArcherRewards.BuildDB);
        files.Add("callback_number_reward.json", DB_CallbackNumberReward.BuildDB);
        files.Add("callback_active_reward.json", DB_CallbackActiveReward.BuildDB);
        files.Add("return_login_reward.json", DB_ReturnLoginRewards.BuildDB);
        files.Add("return_daily_active_reward.json", DB_ReturnDailyActiveRewards.BuildDB);
        files.Add("abyss_collect_reward.json", DB_AbyssCollectReward.BuildDB);
        // Two tables of one type fed from two files. The file name alone decides which instance
        // receives the rows.
        files.Add("abyss_teleport.json", DB_AbyssTeleport.BuildDB);
        files.Add("abyss_speedup.json", DB_AbyssSpeedUp.BuildDB);
        files.Add("alliance_buildings.json", DB_AllianceBuildings.BuildDB);
        files.Add("parliament_hero.json", DB_ParliamentHero.BuildDB);
        files.Add("parliament.json", DB_Parliament.BuildDB);
        files.Add("alliance_banner.json", DB_AllianceBanner.BuildDB);
        files.Add("alliance_celebration_main.json", DB_AllianceCelebrationMain.BuildDB);
        files.Add("alliance_celebration_reward.json", DB_AllianceCelebrationReward.BuildDB);
        files.Add("alliance_hero_hall_shop.json", DB_AllianceHeroHallShop.BuildDB);
        files.Add("alliance_hero_hall_category.json", DB_AllianceHeroHallCategory.BuildDB);
        files.Add("alliance_hero_hall_smelter.json", DB_AllianceHeroHallSmelter.BuildDB);
        files.Add("alliance_celebration_score.json", DB_AllianceCelebrationScore.BuildDB);
        files.Add("kingdom_boss_reward.json", DB_KingdomBossReward.BuildDB);
        files.Add("kingdom_boss.json", DB_KingdomBoss.BuildDB);
        files.Add("abyss_rank_reward.json", DB_AbyssRankReward.BuildDB);
        files.Add("lord_title_sort.json", DB_LordTitleSort.BuildDB);
        files.Add("gift_level.json", DB_Gift_Level.BuildDB);
        files.Add("toast.json", DB_Toast.BuildDB);
        files.Add("wonder_package.json", DB_WonderPackage.BuildDB);
        files.Add("dragon_knight_talent_buff.json", DBDragonKnightTalentBuff.BuildDB);
        files.Add("properties.json", DB_Properties.BuildDB);
        files.Add("benefit_calc.json", DB_BenefitCalc.BuildDB);
        files.Add("dragon_emblem.json", DB_DragonEmblem.BuildDB);
        files.Add("dragon_emblem_slot.json", DB_DragonEmblemSlot.BuildDB);
        files.Add("dragon_skill_main.json", DB_ConfigDragonSkillMain.BuildDB);
        files.Add("dragon_skill_group.json", DB_ConfigDragonSkillGroup.BuildDB);
        files.Add("altar_summon_reward_main.json", DB_ConfigAltarSummonRewardMain.BuildDB);
        files.Add("dragon.json", DB_ConfigDragon.BuildDB);
        files.Add("dragon_tendency_boost.json", DB_ConfigDragonTendencyBoost.BuildDB);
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
        files.Add("merlin_trials_shop_specific.json", DB_MerlinTrialsShopSpecific.BuildDB);
        // Merlin trials and tower, kingdom (G3)
        files.Add("merlin_trials_group.json", DB_MerlinTrialsGroup.BuildDB);
        files.Add("merlin_trials_shop.json", DB_MerlinTrialsShop.BuildDB);
        files.Add("festival_visit.json", DB_FestivalVisit.BuildDB);
        files.Add("monster_display.json", DB_MonsterDisplay.BuildDB);
        files.Add("wonder_title.json", DB_WonderTitle.BuildDB);
        files.Add("kingdom_task_reward.json", DB_KingdomTaskReward.BuildDB);
        files.Add("kingdom_buff.json", DB_KingdomBuff.BuildDB);
        files.Add("festival_actives.json", DB_FestivalActives.BuildDB);
        files.Add("magic_tower_main.json", DB_MagicTowerMain.BuildDB);
        files.Add("magic_tower_shop.json", DB_MagicTowerShop.BuildDB);
        files.Add("verification_reward.json", DB_VerificationReward.BuildDB);
        files.Add("lord_title_main.json", DB_LordTitleMain.BuildDB);
        files.Add("dragon_knight_talent.json", DB_DragonKnightTalent.BuildDB);
        // Dragon knight, dungeon and arena files (G5)
        files.Add("dragon_knight_skill.json", DB_DragonKnightSkill.BuildDB);
        files.Add("dungeon_ranking_reward.json", DB_DungeonRankingReward.BuildDB);
        files.Add("dk_arena_title_reward.json", DB_DKArenaTitleReward.BuildDB);
        files.Add("legend_skill.json", DB_LegendSkill.BuildDB);
        files.Add("legend.json", DB_Legend.BuildDB);
        files.Add("dragon_knight_level.json", DB_DragonKnightLevel.BuildDB);
        files.Add("dragon_knight_talent_active.json", DB_DragonKnightTalentActive.BuildDB);
        files.Add("dragon_knight_item.json", DB_DragonKnightItem.BuildDB);
        files.Add("dragon_knight_talent_tree.json", DB_DragonKnightTalentTree.BuildDB);
        files.Add("dragon_knight_monster.json", DB_DragonKnightMonster.BuildDB);
        // End of dragon knight, dungeon and arena files (G5)
        // Quests and events (G1)
        files.Add("quest.json", DB_Quest.BuildDB);
        files.Add("quest_group.json", DB_QuestGroup.BuildDB);
        files.Add("quest_link_hud.json", DB_QuestLinkHud.BuildDB);
        files.Add("dice_main.json", DB_DiceMain.BuildDB);
        files.Add("fallen_knight_main.json", DB_FallenKnightMain.BuildDB);
        files.Add("activity_priority.json", DB_ActivityPriority.BuildDB);
        files.Add("fallen_knight_difficult.json", DB_FallenKnightDifficult.BuildDB);
        files.Add("fallen_knight_score_req.json", DB_FallenKnightScoreReq.BuildDB);
        files.Add("fallen_knight_rank_reward.json", DB_FallenKnightRankReward.BuildDB);
        files.Add("lookup.json", DB_Lookup.BuildDB);
        files.Add("hero_equipment.json", DB_Hero_Equipment.BuildDB);
        files.Add("drop_main.json", DB_DropMain.BuildDB);
        files.Add("sign_in.json", DB_SignIn.BuildDB);
        files.Add("activity_main.json", DB_ActivityMain.BuildDB);
        files.Add("activity_main_sub.json", DB_ActivityMainSub.BuildDB);
        files.Add("activity_reward.json", DB_ActivityReward.BuildDB);
        files.Add("activity_requirement.json", DB_ActivityRequirement.BuildDB);
        files.Add("activity_rank_reward.json", DB_ActivityRankReward.BuildDB);
        files.Add("tavernwheel_grade.json", DB_TavernWheelGrade.BuildDB);
        files.Add("tavernwheel_main.json", DB_TavernWheelMain.BuildDB);
        files.Add("parliament_hero_summon_group.json", DB_ParliamentHeroSummonGroup.BuildDB);
        // End of quests and events files (G1)
        // Alliance war and alliance buildings files (G7)
        files.Add("alliance_war_score_reward.json", DB_AllianceWarScoreReward.BuildDB);
        files.Add("alliance_level.json", DB_Alliance_Level.BuildDB);
        files.Add("alliance_warfare_init_benefit.json", DB_AllianceWarfareInitBenefit.BuildDB);
        files.Add("world_boss.json", DB_WorldBoss.BuildDB);
        files.Add("gve_boss.json", DB_GveBoss.BuildDB);
        // End of alliance war and alliance buildings files (G7)
        // City buildings files (G4)
        files.Add("wish_well.json", DB_WishWell.BuildDB);
        files.Add("boosts.json", DB_Boosts.BuildDB);
        files.Add("building_idle.json", DB_BuildingIdle.BuildDB);
        files.Add("building_idle_common.json", DB_BuildingIdleCommon.BuildDB);
        files.Add("building_glory_main.json", DB_BuildingGloryMain.BuildDB);
        files.Add("treasury.json", DB_Treasury.BuildDB);
        // End of city buildings files (G4)
        // Alliance screens and world map files (G6)
        files.Add("alliance_activity_main_sub.json", DB_AllianceActivityMainSub.BuildDB);
        files.Add("alliance_activity_reward.json", DB_AllianceActivityReward.BuildDB);
        files.Add("alliance_war_rewards.json", DB_AllianceWarRewards.BuildDB);
        files.Add("world_encounter.json", DB_WorldEncount.BuildDB);
        files.Add("temple_skill.json", DB_TempleSkill.BuildDB);
        // End of alliance screens and world map files (G6)
        files.Add("achievement.json", DB_Achievement.BuildDB);
        files.Add("achievement_main.json", DB_AchievementMain.BuildDB);
        // Each equipment table has a hero file and a dk_ file. The dk_ files load into the dragon
        // knight instances that GetEquipmentMain and the methods after it return for
        // BagType.DragonKnight.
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
        files.Add("equipment_suit_enhance.json", _heroEquipmentSuitEnhance.BuildDB);
        files.Add("dk_equipment_suit_enhance.json", _dragonKnightEquipmentSuitEnhance.BuildDB);
        // A table loads only if it has an entry here. DB_AllianceQuest has no entry and no
        // initializer, so it stays null until something else assigns it.
        return files;
    }

    /// <summary>
    /// Reads every config file into its table, replacing what the table held.
    /// </summary>
    public void LoadAll()
    {
        // Files is called once per load. Files reach their tables in the dictionary's enumeration
        // order, so a BuildDB must not count on another table already being filled.
        foreach (KeyValuePair<string, Action<object>> file in Files())
        {
            // BuildLocalPath turns the bare file name, for example item.json, into the local path
            // where that file is expected.
            string path = NetApi.inst.BuildLocalPath(file.Key);
            // A missing file is not fatal: it is logged and loading goes on with the next file.
            if (!File.Exists(path))
            {
                Debug.LogWarning("ConfigManager: no config file " + file.Key);
                // BuildDB is still called, with null, so the table itself handles the absent file
                // instead of being passed over.
                file.Value(null);
                continue;
            }
            // Reading and JSON conversion are not guarded here. An exception from an unreadable or
            // malformed file ends LoadAll, and the tables not yet reached stay unloaded. If this
            // runs from inst, _inst is already set, so later reads of inst return that partly
            // loaded manager without retrying.
            file.Value(Utils.Json2Object(File.ReadAllText(path), true));
        }
    }

    // Some callers name tables with a leading underscore.

    public ConfigBuilding _DB_Building
    {
        // Returns the same instance as DB_Building, so both names see the same rows, including
        // after a reload.
        get { return DB_Building; }
    }

    /// <summary>
    /// Same object as DB_GameConfig.
    /// </summary>
    public ConfigGameConfig _DB_GameConfig
    {
        get { return DB_GameConfig; }
    }

    /// <summary>
    /// Same object as DB_FallenKnightScoreReq.
    /// </summary>
    public ConfigFallenKnightScoreReq _DB_FallenKnightScoreReq
    {
        get { return DB_FallenKnightScoreReq; }
    }

    /// <summary>
    /// The equipment table of a bag; the dragon knight has its own, every other bag uses the hero's.
    /// </summary>
    public ConfigEquipmentMain GetEquipmentMain(BagType bagType)
    {
        // Only BagType.DragonKnight picks the dragon knight table; every other value, including
        // any bag type added later, gets the hero table. For example, the dragon knight bag reads
        // rows from dk_equipment_main.json and a hero bag from equipment_main.json.
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentMain : _heroEquipmentMain;
    }

    // Like GetEquipmentMain: the dragon knight's bag has its own tables, every other bag the hero's.

    public ConfigEquipmentScroll GetEquipmentScroll(BagType bagType)
    {
        // The dragon knight's scrolls come from dk_equipment_scroll.json; every other bag's come
        // from equipment_scroll.json.
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentScroll : _heroEquipmentScroll;
    }

    public ConfigEquipmentScrollChip GetEquipmentScrollChip(BagType bagType)
    {
        // Chips: dk_equipment_scroll_chip.json for the dragon knight, equipment_scroll_chip.json
        // for every other bag.
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentScrollChip : _heroEquipmentScrollChip;
    }

    public ConfigEquipmentScrollChipCombine GetEquipmentScrollChipCombine(BagType bagType)
    {
        // Chip combining: dk_equipment_scroll_chip_combine.json for the dragon knight,
        // equipment_scroll_chip_combine.json for every other bag.
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentScrollChipCombine : _heroEquipmentScrollChipCombine;
    }

    public ConfigEquipmentProperty GetEquipmentProperty(BagType bagType)
    {
        // Equipment properties: dk_equipment_property.json for the dragon knight,
        // equipment_property.json for every other bag.
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentProperty : _heroEquipmentProperty;
    }

    public ConfigEquipmentSuitEnhance GetEquipmentSuitEnhance(BagType bagType)
    {
        // Suit enhancement: dk_equipment_suit_enhance.json for the dragon knight,
        // equipment_suit_enhance.json for every other bag.
        return bagType == BagType.DragonKnight ? _dragonKnightEquipmentSuitEnhance : _heroEquipmentSuitEnhance;
    }
}
