/*
 * Stores the local player's profile counters as a map from string key to long, filled from
 * Hashtable payloads. Update skips payloads older than the last one seen and payloads for another
 * uid. Every value that parses as a long is stored and reported through onDataChanged by key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DB;

/// <summary>
/// 各类玩家特征
/// </summary>

public class UserProfileDB
{
    public const string KEY = "user_profile";


    public Action<string> onDataChanged;

    private long _updateTime = 0;
    private Dictionary<string, long> _profiles = new Dictionary<string, long>();
    public UserProfileDB()
    {

    }

    public long GetMemorySize()
    {
        return DatabaseUtils.GetMemorySize(typeof(long), _profiles.Count);
    }

    public void Publish_onDataChanged(string benefitId)
    {
        if (onDataChanged != null)
            onDataChanged(benefitId);
    }

    public bool Update(object orgData, long updateTime)
    {
        // The check uses "<", so several payloads with the same updateTime, such as one
        // UpdateDatas batch, are all accepted. The time is advanced before parsing, even if the
        // payload then fails.
        if (updateTime < _updateTime)
            return false;
        _updateTime = updateTime;

        Hashtable data;
        if (!BaseData.CheckAndParseOrgData(orgData, out data))
            return false;

        // A payload without "uid" is accepted as belonging to the local player.
        if (data.Contains("uid"))
        {
            long uid;
            Int64.TryParse(data["uid"].ToString(), out uid);
            if (uid != PlayerData.inst.uid)
                return false;
        }

        var enumerator = data.GetEnumerator();
        while (enumerator.MoveNext())
        {
            long n;
            // Values that do not parse as long are skipped silently. Because the "uid" entry
            // parses, it is stored as a profile key too.
            bool parsed = Int64.TryParse(enumerator.Value.ToString(), out n);
            if (parsed)
            {
                if (_profiles.ContainsKey(enumerator.Key.ToString()))
                {
                    if (parsed)
                        _profiles[enumerator.Key.ToString()] = n;
                }
                else
                    _profiles.Add(enumerator.Key.ToString(), n);

                // The event fires for every stored key, even when the new value equals the old
                // one.
                Publish_onDataChanged(enumerator.Key.ToString());
            }
        }
        return true;
    }

    public void UpdateDatas(object orgDatas, long updateTime)
    {
        ArrayList array = orgDatas as ArrayList;
        if (array == null)
            return;
        for (int i = 0, max = array.Count; i < max; i++)
            Update(array[i], updateTime);
    }

    public long Get(string orgKey)
    {
        if (_profiles.ContainsKey(orgKey))
            return _profiles[orgKey];
        // Missing keys read as 0, so an absent counter cannot be told apart from a stored 0.
        return 0;
    }
}
