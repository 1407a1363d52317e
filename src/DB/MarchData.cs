using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A march on the world map (table "march"), keyed by march_id: who sends it where, of which
    /// kind, in which state and when it left and arrives.
    /// </summary>
    public class MarchData : BaseData
    {
        /// <summary>
        /// The kind of march, sent by the server as its name ("city_attack"). MarchDB keeps one
        /// list per kind indexed by this value, for values below its MarchTypeCount (31).
        /// </summary>
        public enum MarchType
        {
            city_attack,
            encamp_attack,
            gather_attack,
            monster_attack,
            world_boss_attack,
            scout,
            reinforce,
            market_reinforce,
            rally,
            rally_attack,
            gve_rally,
            gve_rally_attack,
            rab_rally_attack,
            fortress_attack,
            fortress_reinforce,
            temple_attack,
            temple_reinforce,
            alliance_city_build,
            wonder_attack,
            wonder_reinforce,
            gather,
            encamp,
            dig,
        }

        /// <summary>
        /// Where the march is in its course, sent by the server as its name ("marching"). One bit
        /// per state, so states can be tested as a set: MarchDB keeps attack marches whose state
        /// has a bit in 8224 (bits 5 and 13), which here is marching.
        /// </summary>
        public enum MarchState
        {
            marching = 1 << 5,
            gathering = 1 << 6,
            reinforcing = 1 << 7,
            scouting = 1 << 8,
            returning = 1 << 9,
            scoutReturning = 1 << 10,
            done = 1 << 11,
            encamping = 1 << 12,
        }

        public long marchId;
        public MarchType type;
        public MarchState state;
        public long ownerUid;
        public long ownerAllianceId;
        public long targetUid;
        public long targetAllianceId;
        /// <summary>
        /// The kingdom the march is in.
        /// </summary>
        public long worldId;
        public Coordinate startLocation;
        public Coordinate endLocation;
        public Coordinate targetLocation;
        /// <summary>
        /// When the march left and when it arrives, in server seconds.
        /// </summary>
        public long startTime;
        public long endTime;

        private bool _isAcMarch;

        /// <summary>
        /// The city the march goes to; 0 when its target is not a city.
        /// </summary>
        public long targetCityId;

        /// <summary>
        /// The rally the march belongs to; 0 for a march of its own.
        /// </summary>
        public long rallyId;

        /// <summary>
        /// The job that times the march; 0 for none.
        /// </summary>
        public long jobId;

        /// <summary>
        /// The length of the march, kept with its inverse for the progress bars.
        /// </summary>
        public class TimeDuration
        {
            public long duration;
            public float oneOverTimeDuration;

            public void Set(long startTime, long endTime)
            {
                duration = endTime - startTime;
                oneOverTimeDuration = duration > 0 ? 1f / duration : 0f;
            }
        }

        public TimeDuration timeDuration = new TimeDuration();

        /// <summary>
        /// The troops marching, by troop id.
        /// </summary>
        public TroopsInfo troopsInfo = new TroopsInfo();

        /// <summary>
        /// Where the owner sent the march from.
        /// </summary>
        public Coordinate ownerLocation
        {
            get { return startLocation; }
        }

        /// <summary>
        /// True when the march belongs to a mega rally.
        /// </summary>
        public bool IsSuperRally()
        {
            RallyData rally = DBManager.inst.DB_Rally.Get(rallyId);
            return rally != null && rally.IsSuperRally();
        }

        /// <summary>
        /// True while the march is on its way out to its target.
        /// </summary>
        public bool IsExpedition
        {
            get { return state == MarchState.marching; }
        }

        /// <summary>
        /// The dragon marching along, or null.
        /// </summary>
        public DragonInfo dragon;

        /// <summary>
        /// The id of the dragon marching along; 0 without one.
        /// </summary>
        public long dragonId;

        public bool withDragon
        {
            get { return dragon != null && dragon.isDragonIn; }
        }

        /// <summary>
        /// The player's own dragon marches along.
        /// </summary>
        public bool HasRealDragon()
        {
            return withDragon && dragon.phantomEndTime <= 0;
        }

        /// <summary>
        /// A phantom dragon (one lent for a time, ending at phantomEndTime) marches along.
        /// </summary>
        public bool HasPhantomDragon()
        {
            return withDragon && dragon.phantomEndTime > 0;
        }

        /// <summary>
        /// True for a march of the alliance war, which fights with the alliance war troops and
        /// takes a slot of its own.
        /// </summary>
        public bool IsAcMarch
        {
            get { return _isAcMarch; }
        }

        /// <summary>
        /// True while the march is on its way home.
        /// </summary>
        public bool IsReturn
        {
            get { return state == MarchState.returning || state == MarchState.scoutReturning; }
        }

        /// <summary>
        /// True when the march takes a place in the player's march queue; scouts take none.
        /// </summary>
        public bool IsMarchTypeNeedCount
        {
            get { return type != MarchType.scout; }
        }

        /// <summary>
        /// The name of the player who sent the march, from the user table; empty while that user
        /// is not loaded.
        /// </summary>
        public string ownerUserName
        {
            get
            {
                UserData user = DBManager.inst.DB_User.Get(ownerUid);
                return user == null ? string.Empty : user.userName;
            }
        }

        /// <summary>
        /// The world map the march is drawn on.
        /// </summary>
        public PVPMapData MapData
        {
            get { return PVPMapData.MapData; }
        }

        /// <summary>
        /// A row whose march type this client does not know is refused, so it is not filed under
        /// another kind.
        /// </summary>
        /// <summary>
        /// The seconds a scout needs from one tile to another: the straight distance between them
        /// on the world map times the game setting "scout_time_per_tile".
        /// </summary>
        public static double CalcScoutTime(Coordinate from, Coordinate to)
        {
            WorldCoordinate a = PVPMapData.MapData.ConvertTileKXYToWorldCoordinate(from);
            WorldCoordinate b = PVPMapData.MapData.ConvertTileKXYToWorldCoordinate(to);
            double dx = a.X - b.X;
            double dy = a.Y - b.Y;
            return System.Math.Sqrt(dx * dx + dy * dy) * ConfigManager.inst.DB_GameConfig.GetData("scout_time_per_tile").Value;
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (data == null || (data["type"] != null && !Enum.IsDefined(typeof(MarchType), data["type"].ToString())))
                return false;
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "march_id", ref marchId);
            changed |= UpdateEnum(data, "type", ref type);
            changed |= UpdateEnum(data, "state", ref state);
            changed |= DatabaseTools.UpdateData(data, "owner_uid", ref ownerUid);
            changed |= DatabaseTools.UpdateData(data, "owner_alliance_id", ref ownerAllianceId);
            changed |= DatabaseTools.UpdateData(data, "target_uid", ref targetUid);
            changed |= DatabaseTools.UpdateData(data, "target_alliance_id", ref targetAllianceId);
            changed |= DatabaseTools.UpdateData(data, "world_id", ref worldId);
            changed |= UpdateLocation(data, "start_", ref startLocation);
            changed |= UpdateLocation(data, "end_", ref endLocation);
            changed |= UpdateLocation(data, "target_", ref targetLocation);
            changed |= DatabaseTools.UpdateData(data, "start_time", ref startTime);
            changed |= DatabaseTools.UpdateData(data, "end_time", ref endTime);
            changed |= DatabaseTools.UpdateData(data, "is_ac_march", ref _isAcMarch);
            changed |= DatabaseTools.UpdateData(data, "target_city_id", ref targetCityId);
            changed |= DatabaseTools.UpdateData(data, "rally_id", ref rallyId);
            changed |= DatabaseTools.UpdateData(data, "job_id", ref jobId);
            changed |= UpdateTroops(data["troops"] as Hashtable);
            changed |= UpdateDragon(data["dragon"] as Hashtable);
            timeDuration.Set(startTime, endTime);
            return changed;
        }

        /// <summary>
        /// Lets go of what the march holds besides its own fields; the fields stay readable, since
        /// the table still files the march by type and id after this.
        /// </summary>
        public void Dispose()
        {
            dragon = null;
        }

        /// <summary>
        /// troops: troop id to count. A troop id the unit table does not know is left out.
        /// </summary>
        private bool UpdateTroops(Hashtable troops)
        {
            if (troops == null)
                return false;
            Dictionary<string, Unit> units = new Dictionary<string, Unit>();
            foreach (DictionaryEntry entry in troops)
            {
                string troopId = entry.Key.ToString();
                int count = 0;
                DatabaseTools.UpdateData(entry.Value, ref count);
                if (ConfigManager.inst.DB_Unit_Statistics.GetData(troopId) != null)
                    units[troopId] = new Unit(troopId, count);
            }
            troopsInfo.troops = units;
            return true;
        }

        /// <summary>
        /// dragon: the dragon marching along (uid, level, tendency, phantom_end_time).
        /// </summary>
        private bool UpdateDragon(Hashtable data)
        {
            if (data == null)
                return false;
            if (dragon == null)
                dragon = new DragonInfo();
            int tendency = (int)dragon.tendency;
            DatabaseTools.UpdateData(data, "uid", ref dragonId);
            DatabaseTools.UpdateData(data, "level", ref dragon.level);
            DatabaseTools.UpdateData(data, "tendency", ref tendency);
            DatabaseTools.UpdateData(data, "phantom_end_time", ref dragon.phantomEndTime);
            dragon.tendency = (DragonData.Tendency)tendency;
            dragon.isDragonIn = true;
            return true;
        }

        /// <summary>
        /// Reads a location sent as prefix + k, x and y ("start_k", "start_x", "start_y").
        /// </summary>
        private static bool UpdateLocation(Hashtable data, string prefix, ref Coordinate location)
        {
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, prefix + "k", ref location.K);
            changed |= DatabaseTools.UpdateData(data, prefix + "x", ref location.X);
            changed |= DatabaseTools.UpdateData(data, prefix + "y", ref location.Y);
            return changed;
        }

        /// <summary>
        /// Reads an enum sent by its value's name; a missing or unknown name leaves the field as
        /// it was.
        /// </summary>
        private static bool UpdateEnum<T>(Hashtable data, string key, ref T field) where T : struct
        {
            if (data[key] == null)
                return false;
            string name = data[key].ToString();
            if (!Enum.IsDefined(typeof(T), name))
                return false;
            T value = (T)Enum.Parse(typeof(T), name);
            if (value.Equals(field))
                return false;
            field = value;
            return true;
        }
    }

    /// <summary>
    /// The troops of a march by troop id (cavalry_t10 ...).
    /// </summary>
    public class TroopsInfo
    {
        public Dictionary<string, Unit> troops = new Dictionary<string, Unit>();

        /// <summary>
        /// All the troops of every kind.
        /// </summary>
        public long totalCount
        {
            get
            {
                long count = 0;
                foreach (Unit unit in troops.Values)
                    count += unit.Count;
                return count;
            }
        }
    }
}
