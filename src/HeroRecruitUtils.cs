/*
 * Static helpers for the temple hero summon. Summon sends the request and wraps the reply in a
 * HeroRecruitPayload. GetRecruitText builds the pity hint for summon type 3 from the summon group
 * config and the player's counter. GetSummonCount reduces that counter to its place in a cycle of
 * TOTAL_TIMES.
 */
using System.Collections;
using System.Collections.Generic;
using DB;

public static class HeroRecruitUtils
{
    /// <summary>
    /// GetRecruitText shows the guaranteed tip when the in-cycle count equals THE_LAST_TIME, the
    /// last of the TOTAL_TIMES positions 0 to 9.
    /// </summary>
    public const int THE_LAST_TIME = 9;
    public const int TOTAL_TIMES = 10;
    public static void Summon(int type, bool free, System.Action<bool, HeroRecruitPayload> callback)
    {
        Hashtable data = new Hashtable();
        data["type"] = type;
        // Sent as 1 or 0 rather than as a bool.
        data["free"] = free ? 1 : 0;

        MessageHub.inst.GetPortByAction("Legend:templeSummon").SendRequest(data, (bool ret, object orgData) =>
        {
            // The payload is built and the callback run even when ret is false, so callers must
            // check ret.
            var payload = new HeroRecruitPayload();
            payload.Initialize(orgData);

            if (callback != null)
            {
                callback(ret, payload);
            }
        }, true);
    }
    public static string GetRecruitText(int type)
    {
        switch (type)
        {
            case 3:
                {
                    int time = NetServerTime.inst.ServerTimestamp;

                    var group = ConfigManager.inst.DB_ParliamentHeroSummonGroup.Get("3");

                    var hero = ConfigManager.inst.DB_ParliamentHero.Get(group.activityHero);

                    long endTime = Utils.DateTime2ServerTime(group.activityEndTime);
                    // While the activity is running the hint names the activity hero; after it
                    // ends the generic texts are used.
                    if (time <= endTime)
                    {
                        if (GetSummonCount() == HeroRecruitUtils.THE_LAST_TIME)
                        {
                            Dictionary<string, string> para = new Dictionary<string, string>();
                            para["0"] = hero.Name;
                            return I2.Loc.ScriptLocalization.GetWithPara("hero_summon_guaranteed_purple_name_tip", para, true);
                        }
                        else
                        {
                            Dictionary<string, string> para = new Dictionary<string, string>();
                            para["0"] = hero.Name;
                            // Summons left before the guarantee: with a count of 3 this is 10 - 3
                            // - 1 = 6.
                            para["1"] = (HeroRecruitUtils.TOTAL_TIMES - GetSummonCount() - 1).ToString();
                            return I2.Loc.ScriptLocalization.GetWithPara("hero_summon_condition_purple_probability_description", para, true);
                        }
                    }
                    else
                    {
                        if (GetSummonCount() == HeroRecruitUtils.THE_LAST_TIME)
                        {
                            return Utils.XLAT("hero_summon_guaranteed_purple_tip");
                        }

                        Dictionary<string, string> para = new Dictionary<string, string>();
                        para["0"] = (HeroRecruitUtils.TOTAL_TIMES - GetSummonCount() - 1).ToString();
                        return I2.Loc.ScriptLocalization.GetWithPara("hero_summon_master_circle_tip", para, true);
                    }
                }
            // Only type 3 has a hint; any other type gives an empty string.
            default:
                return string.Empty;
        }
    }
    public static ParliamentHeroSummonGroupInfo GetSummonGroupInfo(int type)
    {
        ParliamentHeroSummonGroupInfo groupInfo = ConfigManager.inst.DB_ParliamentHeroSummonGroup.Get(type.ToString());
        return groupInfo;
    }
    public static long GetSummonCount()
    {
        DB.LegendTempleData templeData = DBManager.inst.DB_LegendTemple.Get(PlayerData.inst.uid);
        if (templeData != null)
        {
            // Keeps the result within 0 to 9, so a counter of 23 becomes 3; a player with no
            // temple record counts as 0.
            return templeData.SpecialSummonCount % HeroRecruitUtils.TOTAL_TIMES;
        }
        return 0;
    }
}
