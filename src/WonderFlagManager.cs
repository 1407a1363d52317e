/*
 * Holds two flag lookups parsed from server data: which flag ids may be selected, and a mapping
 * from a flag id to the flag shown for it. Instance creates the single manager on first use. Parse
 * starts from Clear, so every call replaces both lookups, and a missing section leaves its lookup
 * empty.
 */
using System.Collections;
using System.Collections.Generic;

public class WonderFlagManager
{
    #region Static
    private static WonderFlagManager _instance;
    #endregion

    /// <summary>
    /// Used as a set: each selectable id maps to itself, so duplicates collapse.
    /// </summary>
    private Dictionary<int, int> _selection = new Dictionary<int, int>();
    private Dictionary<long, int> _mapping = new Dictionary<long, int>();

    #region Public
    public static WonderFlagManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WonderFlagManager();
            }

            return _instance;
        }
    }

    public bool ContainsSelectFlag(int flag)
    {
        return _selection.ContainsKey(flag);
    }

    /// <summary>
    /// Example: with mapping {5: 7}, 5 returns 7 and 3 comes back unchanged.
    /// </summary>
    public long GetMappedFlag(long flag)
    {
        int value;
        if (_mapping.TryGetValue(flag, out value))
        {
            return value;
        }

        return flag;
    }

    public void Parse(object orgData)
    {
        Clear();

        Hashtable data = orgData as Hashtable;
        if (data == null)
            return;

        Hashtable select = data["select_flag"] as Hashtable;
        if (select != null)
        {
            // select_flag.flag is an array of ids; entries that don't parse as int are skipped.
            ArrayList ilist = select["flag"] as ArrayList;
            if (ilist != null)
            {
                for (int i = 0; i < ilist.Count; ++i)
                {
                    int flagId = 0;
                    if (int.TryParse(ilist[i].ToString(), out flagId))
                    {
                        _selection[flagId] = flagId;
                    }
                }
            }
        }

        Hashtable see = data["see_flag"] as Hashtable;
        if (see != null)
        {
            // see_flag.flag is a table from flag id to shown flag; a pair is stored only if both
            // the key and the value parse.
            Hashtable ilist = see["flag"] as Hashtable;
            if (ilist != null)
            {
                var itr = ilist.GetEnumerator();
                while (itr.MoveNext())
                {
                    long key = 0;
                    int value = 0;
                    if (long.TryParse(itr.Key.ToString(), out key)
                        && int.TryParse(itr.Value.ToString(), out value))
                    {
                        _mapping[key] = value;
                    }
                }
            }
        }
    }

    public void Clear()
    {
        _selection.Clear();
        _mapping.Clear();
    }
    #endregion
}
