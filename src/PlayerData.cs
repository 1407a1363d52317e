using System.Collections;
using DB;

/// <summary>
/// The player of this device: who the player is (set from the login token) and the player's
/// rows in DBManager, read live so they always show the latest server data.
/// </summary>
public class PlayerData
{
    public class HostPlayer
    {
        private long _uid;

        public long uid
        {
            get { return _uid; }
        }

        public void SetUid(long uid)
        {
            _uid = uid;
        }

        /// <summary>
        /// The player's gold; 0 until the player's row has come.
        /// </summary>
        public long Currency
        {
            get
            {
                UserData user = DBManager.inst.DB_User.Get(_uid);
                return user != null ? user.currency.gold : 0;
            }
        }

        /// <summary>
        /// The VIP level the player's VIP points reach; null below the first level or before the
        /// player's row has come.
        /// </summary>
        public VIP_Level_Info VIPLevelInfo
        {
            get
            {
                UserData user = DBManager.inst.DB_User.Get(_uid);
                return user != null ? ConfigManager.inst.DB_VIP_Level.VIPInfoForPoints((int)user.vipPoint) : null;
            }
        }

        /// <summary>
        /// VIP privileges apply only while the player's VIP job (its activation time) runs.
        /// </summary>
        public bool VIPActive
        {
            get
            {
                JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_VIP);
                return job != null && !job.IsFinished();
            }
        }
    }

    private static PlayerData _inst;

    public static PlayerData inst
    {
        get
        {
            if (_inst == null)
                _inst = new PlayerData();
            return _inst;
        }
    }

    public HostPlayer hostPlayer = new HostPlayer();
    public ModeratorInfo moderatorInfo = new ModeratorInfo();
    public AllianceWarManager allianceWarManager = new AllianceWarManager();
    public AllianceTechManager allianceTechManager = new AllianceTechManager();
    public QuestManager QuestManager = new QuestManager();

    private DragonController _dragonController = new DragonController();

    public DragonController dragonController
    {
        get { return _dragonController; }
    }

    private MailController _mail;

    /// <summary>
    /// The mailbox; made on first use, once the game engine's events are there.
    /// </summary>
    public MailController mail
    {
        get
        {
            if (_mail == null)
                _mail = new MailController();
            return _mail;
        }
    }

    /// <summary>
    /// The player's country code from the init reply, null when it sent none.
    /// </summary>
    public string Country { get; set; }

    /// <summary>
    /// True while the player's city is in the abyss (the init reply's "in_abyss").
    /// </summary>
    public bool IsInPit { get; private set; }

    public long uid
    {
        get { return hostPlayer.uid; }
    }

    public UserData userData
    {
        get { return DBManager.inst.DB_User.Get(uid); }
    }

    /// <summary>
    /// The city named in the player's row, else the first city the player owns; 0 when none is
    /// known.
    /// </summary>
    public long cityId
    {
        get
        {
            UserData user = userData;
            if (user != null && user.cityId != 0)
                return user.cityId;
            DB.CityData city = DBManager.inst.DB_City.GetByUid(uid);
            return city != null ? city.cityId : 0;
        }
    }

    public DB.CityData playerCityData
    {
        get { return DBManager.inst.DB_City.Get(cityId); }
    }

    /// <summary>
    /// The player's city as the city view runs it (buildings, troops).
    /// </summary>
    public CityManager CityData
    {
        get { return CityManager.inst; }
    }

    /// <summary>
    /// 0 when the player is in no alliance.
    /// </summary>
    public long allianceId
    {
        get
        {
            UserData user = userData;
            return user != null ? user.allianceId : 0;
        }
    }

    /// <summary>
    /// True for an officer (R4) or the leader of the player's alliance.
    /// </summary>
    public bool isAllianceR4Member
    {
        get { return Utils.IsR4Member() || Utils.IsR5Member(); }
    }

    public AllianceData allianceData
    {
        get
        {
            long id = allianceId;
            return id > 0 ? DBManager.inst.DB_Alliance.Get(id) : null;
        }
    }

    /// <summary>
    /// Null until the player's hero row has come.
    /// </summary>
    public HeroData heroData
    {
        get { return DBManager.inst.DB_hero.Get(uid); }
    }

    /// <summary>
    /// Null until the player has a dragon knight.
    /// </summary>
    public DragonKnightData dragonKnightData
    {
        get { return DBManager.inst.DB_DragonKnight.GetDragonKnightData(uid); }
    }

    /// <summary>
    /// Null until the player has a dragon.
    /// </summary>
    public DragonData dragonData
    {
        get { return DBManager.inst.DB_Dragon.Get(uid); }
    }

    /// <summary>
    /// Takes what the init reply's payload says about the player; the tables of its data are in
    /// DBManager already.
    /// </summary>
    public void InitData(Hashtable payload)
    {
        bool inAbyss = false;
        DatabaseTools.UpdateData(payload, "in_abyss", ref inAbyss);
        IsInPit = inAbyss;
    }
}
