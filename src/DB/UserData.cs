using System.Collections;

namespace DB
{
    /// <summary>
    /// A player as the server sends it (table "user"): the player's own row and the rows of other
    /// players met in the world.
    /// </summary>
    public class UserData : BaseData
    {
        public class Currency
        {
            public long gold;
        }

        public long uid;
        public string userName = string.Empty;
        public long cityId;
        public long channelId;
        public int portrait;
        /// <summary>
        /// The player's own uploaded picture, shown in place of the portrait when set.
        /// </summary>
        public string Icon = string.Empty;
        /// <summary>
        /// The lord title (avatar frame) the player wears; 0 for none.
        /// </summary>
        public int LordTitle;
        public string language = string.Empty;
        /// <summary>
        /// The player's home kingdom.
        /// </summary>
        public long world_id;
        /// <summary>
        /// The kingdom the player's city stands in now; the home kingdom unless the server says
        /// otherwise.
        /// </summary>
        public long current_world_id;
        public long allianceId;
        public long power;
        public long vipPoint;
        /// <summary>
        /// The valor coins the player earned in the hall of valor, spent in its store.
        /// </summary>
        public long ValorCoin;
        // The dragon emblem essence (smelting gives it, enhancing emblems spends it).
        public long EmblemEssence;
        // The Merlin coins won in the Merlin trials, spent in the trials' exchange store.
        public long MerlinCoin;
        public long dragon_power;
        /// <summary>
        /// When the account was created, in server seconds.
        /// </summary>
        public long CTime;
        public Currency currency = new Currency();

        /// <summary>
        /// The alliance war group the player fights in (0: none), the alliance the player joined it
        /// with and when the player's part ends.
        /// </summary>
        public long AcGroupId;
        public long AcAllianceId;
        public long AcEndTime;

        /// <summary>
        /// The days of the player's daily sign-in streak and when the player last signed in, in
        /// server seconds.
        /// </summary>
        public int signInDays;
        public long signInTime;

        /// <summary>
        /// When the player's timer chest can next be opened, in server seconds.
        /// </summary>
        public long timeChestUpdateTime;

        /// <summary>
        /// When the player last logged in, in server seconds.
        /// </summary>
        public long lastLogin;

        /// <summary>
        /// The player's switches kept on the server ("setting"), by setting id: 1 on, 0 off.
        /// </summary>
        public Hashtable settings = new Hashtable();

        /// <summary>
        /// The kingdom title the king gave the player (0: none), the name of the kingdom group the
        /// player's kingdom belongs to and the player's motto.
        /// </summary>
        public int Title;
        public string groupName = string.Empty;
        public string signature = string.Empty;

        /// <summary>
        /// True while the city stands outside the home kingdom.
        /// </summary>
        /// <summary>
        /// The small picture of a portrait number.
        /// </summary>
        public static string GetPortraitIconPath(int portrait)
        {
            return "Texture/Hero/Portrait_Icon/player_portrait_icon_" + portrait;
        }

        public string PortraitIconPath
        {
            get { return GetPortraitIconPath(portrait); }
        }

        public static string BuildPortraitPath(long portrait)
        {
            return GetPortraitIconPath((int)portrait);
        }

        public bool IsForeigner
        {
            get { return current_world_id != world_id; }
        }

        /// <summary>
        /// The full picture of the player's portrait.
        /// </summary>
        public string PortraitPath
        {
            get { return "Texture/Hero/player_portrait_" + portrait; }
        }

        /// <summary>
        /// True when the player is the king of the home kingdom's wonder.
        /// </summary>
        public bool IsKing
        {
            get
            {
                WonderData wonder = DBManager.inst.DB_Wonder.Get(world_id);
                return wonder != null && wonder.KING_UID == uid;
            }
        }

        /// <summary>
        /// The name with the alliance tag in front, "(TAG)Name"; the bare name outside an alliance.
        /// </summary>
        public string userName_Alliance_Name
        {
            get
            {
                AllianceData alliance = allianceId == 0 ? null : DBManager.inst.DB_Alliance.Get(allianceId);
                if (alliance == null || string.IsNullOrEmpty(alliance.allianceAcronym))
                    return userName;
                return "(" + alliance.allianceAcronym + ")" + userName;
            }
        }

        /// <summary>
        /// userName_Alliance_Name with the home kingdom in front: "#12 (TAG)Name".
        /// </summary>
        public string userName_Kingdom_Alliance_Name
        {
            get { return "#" + world_id + " " + userName_Alliance_Name; }
        }

        /// <summary>
        /// Whether the server-kept switch of this setting id is on; off until the server sent it.
        /// </summary>
        public bool IsSettingOn(int settingId)
        {
            object value = settings[settingId.ToString()];
            long on;
            return value != null && long.TryParse(value.ToString(), out on) && on != 0;
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "name", ref userName);
            changed |= DatabaseTools.UpdateData(data, "city_id", ref cityId);
            changed |= DatabaseTools.UpdateData(data, "channel_id", ref channelId);
            changed |= DatabaseTools.UpdateData(data, "portrait", ref portrait);
            changed |= DatabaseTools.UpdateData(data, "icon", ref Icon);
            changed |= DatabaseTools.UpdateData(data, "lord_title", ref LordTitle);
            changed |= DatabaseTools.UpdateData(data, "language", ref language);
            changed |= DatabaseTools.UpdateData(data, "world_id", ref world_id);
            if (DatabaseTools.UpdateData(data, "current_world_id", ref current_world_id))
            {
                changed = true;
            }
            else if (current_world_id == 0 && world_id != 0)
            {
                current_world_id = world_id;
                changed = true;
            }
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            changed |= DatabaseTools.UpdateData(data, "power", ref power);
            changed |= DatabaseTools.UpdateData(data, "vip_points", ref vipPoint);
            changed |= DatabaseTools.UpdateData(data, "valor_coin", ref ValorCoin);
            changed |= DatabaseTools.UpdateData(data, "emblem_essence", ref EmblemEssence);
            changed |= DatabaseTools.UpdateData(data, "merlin_coin", ref MerlinCoin);
            changed |= DatabaseTools.UpdateData(data, "dragon_power", ref dragon_power);
            changed |= DatabaseTools.UpdateData(data, "ctime", ref CTime);
            long oldGold = currency.gold;
            if (DatabaseTools.UpdateData(data, "gold", ref currency.gold))
            {
                changed = true;
                // The player's own gold is the currency stat the screens follow.
                if (GameEngine.IsAvailable && uid == PlayerData.inst.uid)
                    GameEngine.Instance.events.Publish_onPlayerStatChanged(Events.PlayerStat.Currency, oldGold, currency.gold);
            }
            changed |= DatabaseTools.UpdateData(data, "ac_group_id", ref AcGroupId);
            changed |= DatabaseTools.UpdateData(data, "ac_alliance_id", ref AcAllianceId);
            changed |= DatabaseTools.UpdateData(data, "ac_end_time", ref AcEndTime);
            changed |= DatabaseTools.UpdateData(data, "sign_in_days", ref signInDays);
            changed |= DatabaseTools.UpdateData(data, "sign_in_time", ref signInTime);
            changed |= DatabaseTools.UpdateData(data, "time_chest_update_time", ref timeChestUpdateTime);
            changed |= DatabaseTools.UpdateData(data, "last_login", ref lastLogin);
            changed |= DatabaseTools.UpdateData(data, "title", ref Title);
            changed |= DatabaseTools.UpdateData(data, "group_name", ref groupName);
            changed |= DatabaseTools.UpdateData(data, "signature", ref signature);
            Hashtable settingData = data["setting"] as Hashtable;
            if (settingData != null)
            {
                foreach (DictionaryEntry entry in settingData)
                {
                    settings[entry.Key.ToString()] = entry.Value;
                }
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Fills a row that is not from the server (a computer player shown as a player).
        /// </summary>
        public void Set(long uid, string userName, long allianceId, int portrait, long world_id)
        {
            this.uid = uid;
            this.userName = userName;
            this.allianceId = allianceId;
            this.portrait = portrait;
            this.world_id = world_id;
            current_world_id = world_id;
        }
    }
}
