using System.Collections.Generic;

/// <summary>
/// A node of a talent tree: which tree (from 1) and where it sits in it (tier is the column, row
/// the line).
/// </summary>
public class TalentTreeInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "tree")]
    public int tree;

    [Config(Name = "tier")]
    public int tier;

    [Config(Name = "row")]
    public int row;
}

public class ConfigTalentTree : ConfigTable<TalentTreeInfo>
{
    /// <summary>
    /// Null for an unknown node.
    /// </summary>
    public TalentTreeInfo GetTalentTreeInfo(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The nodes of one tree, in internal id order.
    /// </summary>
    public List<TalentTreeInfo> GetTalentsByTreeIndex(int tree)
    {
        List<TalentTreeInfo> rows = GetRows();
        List<TalentTreeInfo> list = new List<TalentTreeInfo>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].tree == tree)
                list.Add(rows[i]);
        }
        return list;
    }
}
