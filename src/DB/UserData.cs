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

        public bool IsForeigner
        {
            get { return current_world_id != world_id; }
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
            changed |= DatabaseTools.UpdateData(data, "ctime", ref CTime);
            changed |= DatabaseTools.UpdateData(data, "gold", ref currency.gold);
            changed |= DatabaseTools.UpdateData(data, "ac_group_id", ref AcGroupId);
            changed |= DatabaseTools.UpdateData(data, "ac_alliance_id", ref AcAllianceId);
            changed |= DatabaseTools.UpdateData(data, "ac_end_time", ref AcEndTime);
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
