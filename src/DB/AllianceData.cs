using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// An alliance (table "alliance"): its name, tag, banner (symbol code), leader and size, its
    /// alliance war group, its hall of valor servant and celebration score, and the members the
    /// server sent (table "alliance_member").
    /// </summary>
    public class AllianceData : BaseData
    {
        public long allianceId;
        public string allianceName = string.Empty;
        public string allianceAcronym = string.Empty;
        public long allianceSymbolCode;
        /// <summary>
        /// The uid of the alliance's leader.
        /// </summary>
        public long creatorId;
        public int memberCount;
        /// <summary>
        /// The alliance war group (0: none) and when the alliance signed up.
        /// </summary>
        public long AcGroupId;
        public long AcRegisterTime;
        /// <summary>
        /// Internal id of the summoned servant's celebration config; 0 when none is summoned.
        /// </summary>
        public long servantId;
        public long celebrationPoint;
        public int allianceLevel;
        public long power;
        public long worldId;
        public string language = string.Empty;
        public int memberMax;
        public long giftPoints;
        /// <summary>
        /// What a player needs to join: power and lord level.
        /// </summary>
        public long powerLimit;
        public int levelLimit;
        /// <summary>
        /// A private alliance takes applications; a public one lets players join at once.
        /// </summary>
        public bool isPirvate;
        public string publicMessage = string.Empty;
        /// <summary>
        /// The highest alliance boss level unlocked.
        /// </summary>
        public int bossLevel;
        /// <summary>
        /// The hall of valor's crystals, and the prestige and crystals sacrificed this week.
        /// </summary>
        public long SacrificeCrystal;
        public long weeklyPrestige;
        public long weeklySacrificeCrystal;
        public AllianceMembersContainer members = new AllianceMembersContainer();
        /// <summary>
        /// The alliance's own names for its member titles, indexed by title (1..6); empty where the
        /// alliance named none.
        /// </summary>
        public string[] titleNames = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        /// <summary>
        /// The members' open requests for resources (table "alliance_trade").
        /// </summary>
        public AllianceTradesContainer trades = new AllianceTradesContainer();
        public AllianceDiplomacyContainer diplomacy = new AllianceDiplomacyContainer();

        /// <summary>
        /// The leader (title 6), or null when the server sent no such member.
        /// </summary>
        public AllianceMemberData GetHighLord()
        {
            return GetMemberByTitle(AllianceTitle.LEADER);
        }

        /// <summary>
        /// The member standing in for the leader (title 5), or null when there is none.
        /// </summary>
        public AllianceMemberData GetTempHighLord()
        {
            return GetMemberByTitle(AllianceTitle.TEMP_LEADER);
        }

        private AllianceMemberData GetMemberByTitle(int title)
        {
            foreach (AllianceMemberData member in members.datas.Values)
            {
                if (member.title == title)
                    return member;
            }
            return null;
        }

        /// <summary>
        /// The alliance's name for a title, or the title's rank ("R4") when it has none.
        /// </summary>
        public string GetTitleName(int title)
        {
            if (title > 0 && title < titleNames.Length && !string.IsNullOrEmpty(titleNames[title]))
                return titleNames[title];
            return AllianceTitle.TitleToRank(title);
        }

        /// <summary>
        /// The name with its tag: "[ABC] Name".
        /// </summary>
        public string allianceFullName
        {
            get { return string.Format("[{0}] {1}", allianceAcronym, allianceName); }
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            changed |= DatabaseTools.UpdateData(data, "name", ref allianceName);
            changed |= DatabaseTools.UpdateData(data, "acronym", ref allianceAcronym);
            changed |= DatabaseTools.UpdateData(data, "symbol_code", ref allianceSymbolCode);
            changed |= DatabaseTools.UpdateData(data, "creator_id", ref creatorId);
            changed |= DatabaseTools.UpdateData(data, "member_count", ref memberCount);
            changed |= DatabaseTools.UpdateData(data, "ac_group_id", ref AcGroupId);
            changed |= DatabaseTools.UpdateData(data, "ac_register_time", ref AcRegisterTime);
            changed |= DatabaseTools.UpdateData(data, "servant_id", ref servantId);
            changed |= DatabaseTools.UpdateData(data, "celebration_point", ref celebrationPoint);
            changed |= DatabaseTools.UpdateData(data, "level", ref allianceLevel);
            changed |= DatabaseTools.UpdateData(data, "power", ref power);
            changed |= DatabaseTools.UpdateData(data, "world_id", ref worldId);
            changed |= DatabaseTools.UpdateData(data, "language", ref language);
            changed |= DatabaseTools.UpdateData(data, "member_max", ref memberMax);
            changed |= DatabaseTools.UpdateData(data, "gift_points", ref giftPoints);
            changed |= DatabaseTools.UpdateData(data, "power_limit", ref powerLimit);
            changed |= DatabaseTools.UpdateData(data, "level_limit", ref levelLimit);
            changed |= DatabaseTools.UpdateData(data, "is_private", ref isPirvate);
            changed |= DatabaseTools.UpdateData(data, "public_message", ref publicMessage);
            changed |= DatabaseTools.UpdateData(data, "boss_level", ref bossLevel);
            changed |= DatabaseTools.UpdateData(data, "sacrifice_crystal", ref SacrificeCrystal);
            changed |= DatabaseTools.UpdateData(data, "weekly_prestige", ref weeklyPrestige);
            changed |= DatabaseTools.UpdateData(data, "weekly_sacrifice_crystal", ref weeklySacrificeCrystal);
            for (int title = 1; title < titleNames.Length; title++)
                changed |= DatabaseTools.UpdateData(data, "title_" + title, ref titleNames[title]);
            return changed;
        }
    }

    /// <summary>
    /// A member of an alliance and the rank (title) the member holds in it; titles from 4 up are
    /// the officers and the leader.
    /// </summary>
    public class AllianceMemberData : BaseData
    {
        public long uid;
        public long allianceId;
        public int title;
        /// <summary>
        /// One of AllianceMemberStatus: a full member, one asking to join, one invited...
        /// </summary>
        public int status;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            changed |= DatabaseTools.UpdateData(data, "title", ref title);
            changed |= DatabaseTools.UpdateData(data, "status", ref status);
            return changed;
        }

        /// <summary>
        /// Only officers and the leader may hand out the alliance store's goods.
        /// </summary>
        public bool HasAllianceStoreAccess()
        {
            return title >= 4;
        }
    }

    /// <summary>
    /// The members of one alliance, keyed by uid.
    /// </summary>
    public class AllianceMembersContainer
    {
        public Dictionary<long, AllianceMemberData> datas = new Dictionary<long, AllianceMemberData>();

        public AllianceMemberData Get(long uid)
        {
            AllianceMemberData data;
            datas.TryGetValue(uid, out data);
            return data;
        }

        /// <summary>
        /// Each row names its alliance; rows of alliances not in DB_Alliance are dropped.
        /// </summary>
        public static void UpdateDatas(object orgData, long updateTime)
        {
            ArrayList rows = orgData as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                long allianceId = 0;
                long uid = 0;
                DatabaseTools.UpdateData(row, "alliance_id", ref allianceId);
                DatabaseTools.UpdateData(row, "uid", ref uid);
                AllianceData alliance = DBManager.inst.DB_Alliance.Get(allianceId);
                if (alliance == null || uid == 0)
                    continue;
                AllianceMemberData member = alliance.members.Get(uid);
                if (member == null)
                {
                    member = new AllianceMemberData();
                    alliance.members.datas.Add(uid, member);
                }
                if (member.Decode(row, updateTime))
                    DBManager.inst.DB_Alliance.Publish_OnDataChanged(allianceId);
            }
        }
    }

    public class AllianceDB : BaseDB<AllianceData>
    {
        public event System.Action<long> onDataChanged;
        /// <summary>
        /// Raised when a known alliance's row changed (not when a new one was added).
        /// </summary>
        public event System.Action<long> onDataUpdate;

        protected override string KeyName
        {
            get { return "alliance_id"; }
        }

        public void Publish_OnDataChanged(long allianceId)
        {
            if (onDataChanged != null)
                onDataChanged(allianceId);
        }

        protected override void OnDataChanged(long id)
        {
            Publish_OnDataChanged(id);
        }

        protected override void OnDataUpdated(long id)
        {
            if (onDataUpdate != null)
                onDataUpdate(id);
        }

        /// <summary>
        /// Raises the update and change events for an alliance changed outside its own row (its
        /// diplomacy ties).
        /// </summary>
        public void Publish_OnDataUpdate(long allianceId)
        {
            if (onDataUpdate != null)
                onDataUpdate(allianceId);
            Publish_OnDataChanged(allianceId);
        }
    }
}
