/*
 * Keeps one shared holder for every client-side table store and feeds them server data. LoadDatas
 * walks a fixed list of table names and hands each store its rows with the batch's server time. It
 * then passes the nested "remove" Hashtable to RemoveDatas, so deletions land after updates.
 * UpdateDatas is the entry for data that comes without a time and reuses the newest time LoadDatas
 * has seen, kept in LastServerTime. The hero and dragon knight bags are private and reached
 * through GetInventory, and DB_WorldBossDB is the same store as DB_KingdomBoss.
 */
using System.Collections;

namespace DB
{
    /// <summary>
    /// The player's live data, one table per kind. The server sends it as a Hashtable of table
    /// name to rows (an ArrayList of Hashtables) with the server time it was taken at: in full in
    /// the init reply, and in part with pushes. Rows that are gone come in the same Hashtable under
    /// "remove": table name to what that table's RemoveDatas reads (march, city and user: the ids;
    /// alliance_fortress: rows with fortress_id; the alliance buildings: rows with building_id or
    /// the ids; bookmark: rows with their k, x and y; the other tables: rows with their key or the
    /// ids). Removals are applied after the updates of the same Hashtable.
    /// </summary>
    public class DBManager
    {
        /// <summary>
        /// Created on the first read of inst; nothing in this class replaces it afterwards.
        /// </summary>
        private static DBManager _inst;

        /// <summary>
        /// Protected, so other code goes through inst. Field initializers run before this body, so
        /// DB_March already exists when Init is called on it; if the march store were created in
        /// the body after this call, it would be null here.
        /// </summary>
        protected DBManager()
        {
            DB_March.Init();
        }

        public static DBManager inst
        {
            get
            {
                // The first caller builds the instance, and with it every store declared below.
                if (_inst == null)
                    _inst = new DBManager();
                return _inst;
            }
        }

        /// <summary>
        /// Each store is created with the manager and lives as long as it does. Other code reaches
        /// a table through these public fields, so assigning a new store to one would leave any
        /// handlers already hooked to the old store's events without further calls.
        /// </summary>
        public UserDB DB_User = new UserDB();
        public CityDB DB_City = new CityDB();
        public CityMapDB DB_CityMap = new CityMapDB();
        public TreasuryDB DB_Treasury = new TreasuryDB();
        public HeroDB DB_hero = new HeroDB();
        public DragonDB DB_Dragon = new DragonDB();
        public StatsDB DB_Stats = new StatsDB();
        public ConsumableItemDB DB_Item = new ConsumableItemDB();
        public AllianceDB DB_Alliance = new AllianceDB();
        public AllianceInviteApplyDB DB_AllianceInviteApply = new AllianceInviteApplyDB();
        public AllianceStatsDB DB_AllianceStats = new AllianceStatsDB();
        public AllianceValhallaDB DB_AllianceValhalla = new AllianceValhallaDB();
        public UserAllianceCelebrationDB DB_UserAllianceCelebration = new UserAllianceCelebrationDB();
        public AllianceStoreDB DB_AllianceStore = new AllianceStoreDB();
        public HallOfKingDB DB_HallOfKing = new HallOfKingDB();
        public KingdomBossDB DB_KingdomBoss = new KingdomBossDB();
        public DailyActivesDB DB_DailyActives = new DailyActivesDB();
        public LocalTimerChestDB DB_Local_TimerChest = new LocalTimerChestDB();
        public LocalBenefitDB DB_Local_Benefit = new LocalBenefitDB();
        public OfflineVerificationDB DB_OfflineVerification = new OfflineVerificationDB();
        public MarchDB DB_March = new MarchDB();
        public AllianceFortressDB DB_AllianceFortress = new AllianceFortressDB();
        public DragonKnightDB DB_DragonKnight = new DragonKnightDB();
        public AllianceWarehouseDB DB_AllianceWarehouse = new AllianceWarehouseDB();
        public AllianceSuperMineDB DB_AllianceSuperMine = new AllianceSuperMineDB();
        public AlliancePortalDB DB_AlliancePortal = new AlliancePortalDB();
        public AllianceHospitalDB DB_AllianceHospital = new AllianceHospitalDB();
        public AllianceTempleDB DB_AllianceTemple = new AllianceTempleDB();
        public LegendCardDB DB_LegendCard = new LegendCardDB();
        public RallyDB DB_Rally = new RallyDB();
        public DragonKnightDungeonDB DB_DragonKnightDungeon = new DragonKnightDungeonDB();
        public QuestDB DB_Quest = new QuestDB();
        public MonthCardDB DB_MonthCard = new MonthCardDB();
        public LegendTempleDB DB_LegendTemple = new LegendTempleDB();
        public AchievementDB DB_Achievements = new AchievementDB();
        public AllianceBossDB DB_AllianceBoss = new AllianceBossDB();
        public TimerQuestDB DB_Local_TimerQuest = new TimerQuestDB();
        public WonderDB DB_Wonder = new WonderDB();
        public WonderTowerDB DB_WonderTower = new WonderTowerDB();

        /// <summary>The world bosses: the rows of DB_KingdomBoss (both read table "world_boss").</summary>
        public KingdomBossDB DB_WorldBossDB
        {
            // Returns the very same object, so a handler added through either name sees the same
            // rows and events, and world_boss is loaded only once.
            get { return DB_KingdomBoss; }
        }
        public TalentDB DB_Talent = new TalentDB();
        public ContactsDB DB_Contacts = new ContactsDB();
        public LegendDB DB_Legend = new LegendDB();
        public DKArenaDB DB_DKArenaDB = new DKArenaDB();
        public DragonKnightTalentDB DB_DragonKnightTalent = new DragonKnightTalentDB();
        public ArtifactDB DB_Artifact = new ArtifactDB();
        public GemDB DB_Gems = new GemDB();
        public AllianceMagicDB DB_AllianceMagic = new AllianceMagicDB();
        public ZoneBorderDB DB_ZoneBorder = new ZoneBorderDB();
        public BookmarkDB DB_Bookmark = new BookmarkDB();
        public UserTreasureChestDB DB_UserTreasureChest = new UserTreasureChestDB();
        /// <summary>
        /// Both bags are the same type and differ only in the BagType passed to the constructor;
        /// they stay private so callers pick one through GetInventory.
        /// </summary>
        private InventoryDB _heroInventory = new InventoryDB(BagType.Hero);
        private InventoryDB _dragonKnightInventory = new InventoryDB(BagType.DragonKnight);

        /// <summary>
        /// The newest server time data was loaded with.
        /// </summary>
        public long LastServerTime { get; private set; }

        /// <summary>
        /// Applies the tables in data, taken by the server at serverTime; tables it does not name
        /// stay as they are. Alliances go before their members, which are filed under them.
        /// </summary>
        public void LoadDatas(object data, long serverTime)
        {
            Hashtable tables = data as Hashtable;
            // A batch that is not a Hashtable is dropped whole, and LastServerTime is not touched
            // either.
            if (tables == null)
                return;
            // Only moves forward. A batch stamped older than what was already loaded still goes to
            // the stores with its own time, but it does not pull LastServerTime back. Example:
            // after loads at 1000 and then 900, LastServerTime stays 1000, and a later untimed
            // UpdateDatas uses 1000.
            if (serverTime > LastServerTime)
                LastServerTime = serverTime;
            // A Hashtable gives null for a key it lacks, so each store below gets null for a table
            // the batch does not carry; what happens then is decided inside that store.
            DB_User.UpdateDatas(tables["user"], serverTime);
            DB_City.UpdateDatas(tables["city"], serverTime);
            DB_CityMap.UpdateDatas(tables["city_map"], serverTime);
            DB_Treasury.UpdateDatas(tables["treasury"], serverTime);
            DB_hero.UpdateDatas(tables["hero"], serverTime);
            DB_Dragon.UpdateDatas(tables["dragon"], serverTime);
            DB_Stats.UpdateDatas(tables["stats"], serverTime);
            DB_Item.UpdateDatas(tables["consumables"], serverTime);
            DB_Alliance.UpdateDatas(tables["alliance"], serverTime);
            // The member and trade containers are not fields of this manager, but they load in
            // this same pass, at this position in the order.
            AllianceMembersContainer.UpdateDatas(tables["alliance_member"], serverTime);
            DB_AllianceInviteApply.UpdateDatas(tables["alliance_invite_apply"], serverTime);
            DB_AllianceStats.UpdateDatas(tables["alliance_stats"], serverTime);
            AllianceTradesContainer.UpdateDatas(tables["alliance_trade"], serverTime);
            DB_AllianceValhalla.UpdateDatas(tables["alliance_valhalla"], serverTime);
            DB_UserAllianceCelebration.UpdateDatas(tables["user_alliance_celebration"], serverTime);
            DB_AllianceStore.UpdateDatas(tables["alliance_store"], serverTime);
            DB_HallOfKing.UpdateDatas(tables["hall_of_king"], serverTime);
            DB_KingdomBoss.UpdateDatas(tables["world_boss"], serverTime);
            DB_DailyActives.UpdateDatas(tables["daily_active"], serverTime);
            DB_Local_TimerChest.UpdateDatas(tables["timer_chest"], serverTime);
            DB_Local_Benefit.UpdateDatas(tables["benefit"], serverTime);
            // A few table names come from constants on the row types instead of literals;
            // RemoveDatas uses the same constants, so the load and removal sides read one key.
            DB_OfflineVerification.UpdateDatas(tables[OfflineVerificationData.Params.KEY], serverTime);
            DB_March.UpdateDatas(tables["march"], serverTime);
            DB_AllianceFortress.UpdateDatas(tables["alliance_fortress"], serverTime);
            DB_DragonKnight.UpdateDatas(tables["dragon_knight"], serverTime);
            DB_AllianceWarehouse.UpdateDatas(tables["alliance_warehouse"], serverTime);
            DB_AllianceSuperMine.UpdateDatas(tables["alliance_super_mine"], serverTime);
            DB_AlliancePortal.UpdateDatas(tables["alliance_portal"], serverTime);
            DB_AllianceHospital.UpdateDatas(tables["alliance_hospital"], serverTime);
            DB_AllianceTemple.UpdateDatas(tables["alliance_temple"], serverTime);
            DB_LegendCard.UpdateDatas(tables["legend_card"], serverTime);
            DB_Rally.UpdateDatas(tables["rally"], serverTime);
            DB_DragonKnightDungeon.UpdateDatas(tables["dragon_knight_dungeon"], serverTime);
            DB_Quest.UpdateDatas(tables["quest"], serverTime);
            DB_MonthCard.UpdateDatas(tables["month_card"], serverTime);
            DB_LegendTemple.UpdateDatas(tables["legend_temple"], serverTime);
            DB_Achievements.UpdateDatas(tables["achievement"], serverTime);
            DB_AllianceBoss.UpdateDatas(tables["alliance_boss"], serverTime);
            DB_Wonder.UpdateDatas(tables["wonder"], serverTime);
            DB_UserTreasureChest.UpdateDatas(tables["user_treasure_chest"], serverTime);
            DB_WonderTower.UpdateDatas(tables["wonder_tower"], serverTime);
            DB_Talent.UpdateDatas(tables["talent"], serverTime);
            DB_Contacts.UpdateDatas(tables[ServerConst.str_contacts_json_key], serverTime);
            DB_Legend.UpdateDatas(tables["legend"], serverTime);
            DB_DKArenaDB.UpdateDatas(tables["user_dk_arena"], serverTime);
            DB_DragonKnightTalent.UpdateDatas(tables["dragon_knight_talent"], serverTime);
            DB_Artifact.UpdateDatas(tables["artifact"], serverTime);
            DB_Gems.UpdateDatas(tables["gem"], serverTime);
            DB_AllianceMagic.UpdateDatas(tables[AllianceMagicData.Params.KEY], serverTime);
            DB_ZoneBorder.UpdateDatas(tables[ZoneBorderData.Params.KEY], serverTime);
            _heroInventory.UpdateDatas(tables["hero_inventory"], serverTime);
            _dragonKnightInventory.UpdateDatas(tables["dragon_knight_inventory"], serverTime);
            DB_Bookmark.UpdateDatas(tables["bookmark"], serverTime);
            // The job table is handed over without the server time, unlike every other table in
            // this pass.
            JobManager.Instance.UpdateDatas(tables[ServerConst.str_jobs_json_key]);
            // Runs last, so a row sent in one batch both as changed and as removed ends up
            // removed: the update is applied first, then the removal deletes the row. A "remove"
            // value that is not a Hashtable becomes null and is skipped.
            RemoveDatas(tables["remove"] as Hashtable, serverTime);
        }

        /// <summary>
        /// Hands each table the rows that are gone (see the class comment).
        /// </summary>
        private void RemoveDatas(Hashtable removed, long serverTime)
        {
            if (removed == null)
                return;
            // Only the tables listed here can lose rows through a batch. Treasury, dragon, stats,
            // contacts and other stores are loaded above but get no removal call, so entries for
            // them under "remove" are not read.
            DB_User.RemoveDatas(removed["user"], serverTime);
            DB_City.RemoveDatas(removed["city"], serverTime);
            DB_CityMap.RemoveDatas(removed["city_map"], serverTime);
            DB_hero.RemoveDatas(removed["hero"], serverTime);
            DB_Item.RemoveDatas(removed["consumables"], serverTime);
            DB_Alliance.RemoveDatas(removed["alliance"], serverTime);
            DB_AllianceValhalla.RemoveDatas(removed["alliance_valhalla"], serverTime);
            DB_KingdomBoss.RemoveDatas(removed["world_boss"], serverTime);
            DB_OfflineVerification.RemoveDatas(removed[OfflineVerificationData.Params.KEY], serverTime);
            DB_March.RemoveDatas(removed["march"], serverTime);
            DB_AllianceFortress.RemoveDatas(removed["alliance_fortress"], serverTime);
            DB_AllianceWarehouse.RemoveDatas(removed["alliance_warehouse"], serverTime);
            DB_AllianceSuperMine.RemoveDatas(removed["alliance_super_mine"], serverTime);
            DB_AlliancePortal.RemoveDatas(removed["alliance_portal"], serverTime);
            DB_AllianceHospital.RemoveDatas(removed["alliance_hospital"], serverTime);
            DB_AllianceTemple.RemoveDatas(removed["alliance_temple"], serverTime);
            DB_LegendCard.RemoveDatas(removed["legend_card"], serverTime);
            DB_Rally.RemoveDatas(removed["rally"], serverTime);
            DB_DragonKnightDungeon.RemoveDatas(removed["dragon_knight_dungeon"], serverTime);
            DB_Quest.RemoveDatas(removed["quest"], serverTime);
            DB_AllianceBoss.RemoveDatas(removed["alliance_boss"], serverTime);
            DB_Talent.RemoveDatas(removed["talent"], serverTime);
            DB_DragonKnightTalent.RemoveDatas(removed["dragon_knight_talent"], serverTime);
            DB_Artifact.RemoveDatas(removed["artifact"], serverTime);
            DB_Gems.RemoveDatas(removed["gem"], serverTime);
            DB_AllianceMagic.RemoveDatas(removed[AllianceMagicData.Params.KEY], serverTime);
            DB_ZoneBorder.RemoveDatas(removed[ZoneBorderData.Params.KEY], serverTime);
            _heroInventory.RemoveDatas(removed["hero_inventory"], serverTime);
            _dragonKnightInventory.RemoveDatas(removed["dragon_knight_inventory"], serverTime);
            DB_Bookmark.RemoveDatas(removed["bookmark"], serverTime);
        }

        /// <summary>
        /// The equipment bag of the hero or of the dragon knight.
        /// </summary>
        public InventoryDB GetInventory(BagType bagType)
        {
            // Any value other than DragonKnight, Hero included, yields the hero bag.
            return bagType == BagType.DragonKnight ? _dragonKnightInventory : _heroInventory;
        }

        /// <summary>
        /// Applies tables that came without a time of their own (a request's reply, a push): they
        /// count as taken at the newest time loaded so far, so no row refuses them as older.
        /// </summary>
        public void UpdateDatas(object data)
        {
            // Before any timed load LastServerTime is still 0, so a batch applied through here at
            // that point is stamped 0.
            LoadDatas(data, LastServerTime);
        }
    }
}
