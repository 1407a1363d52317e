/*
 * Static helpers for the phantom feature. They report whether the feature is unlocked and when the
 * active phantom ends, with the end time taken from the job referenced by the player's dragon
 * record.
 */
using System;
using DB;

public static class DragonPhantomUtils
{
    public static bool CheckPhantomAvailable()
    {
        bool hasDragon = PlayerData.inst.dragonData != null;

        // When the config key is absent the minimum defaults to 0, so owning a dragon is then the
        // only requirement.
        long levelMin = ConfigManager.inst.DB_GameConfig.GetLongValue("dragon_shadow_lair_level_min", 0);//龙穴不足条件
        long dragonLevel = CityManager.inst.GetHighestBuildingLevelFor("dragon_lair");
        
        return hasDragon && dragonLevel >= levelMin;
    }

    /// <summary>
    /// 获得降临剩余时间
    /// </summary>
    public static long GetPhantomLeftTime()
    {
        long endTime = GetPhantomEndTime();
        if (endTime <= 0)
        {
            return 0;
        }
        // With an end time of 1000 and server time 940 the result is 60. Once the server time
        // passes the end time, the result clamps to 0.
        return Math.Max(endTime - NetServerTime.inst.ServerTimestamp, 0);
    }

    public static long GetPhantomEndTime()
    {
        // Returns 0 when there is no dragon record or no job for its PhantomJobID.
        DragonData data = DBManager.inst.DB_Dragon.Get(PlayerData.inst.uid);
        if (data == null)
        {
            return 0;
        }
        JobHandle job = JobManager.Instance.GetJob(data.PhantomJobID);
        if (job == null)
        {
            return 0;
        }
        return job.EndTime();
    }

    public static bool IsPhantomDragon(long type)
    {
        long dragonPhantomType = 2;
        return type == dragonPhantomType;
    }
}
