using System.Collections.Generic;

/// <summary>
/// A table of talent levels: each row is one level of a talent tree node. On load every row learns
/// the top level of its node.
/// </summary>
public abstract class ConfigTalentTable<T> : ConfigTable<T> where T : class, new()
{
    protected abstract long TreeId(T info);

    protected abstract int Level(T info);

    protected abstract void SetMaxLevel(T info, int maxLevel);

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        Dictionary<long, int> maxLevels = new Dictionary<long, int>();
        foreach (T info in m_DataByInternalID.Values)
        {
            int max;
            if (!maxLevels.TryGetValue(TreeId(info), out max) || Level(info) > max)
                maxLevels[TreeId(info)] = Level(info);
        }
        foreach (T info in m_DataByInternalID.Values)
            SetMaxLevel(info, maxLevels[TreeId(info)]);
    }

    /// <summary>
    /// The top level row of a talent tree node; null when the node has no rows.
    /// </summary>
    /// <summary>
    /// The highest level of a talent tree node that is learned; null when the node has none.
    /// </summary>
    public abstract T GetCurrentLevelTalentByTalentTreeId(long talentTreeId);

    /// <summary>
    /// The level after the node's learned one (null at the top); current gets the learned one.
    /// </summary>
    public T GetNextLevelTalent(long talentTreeId, out T current)
    {
        current = GetCurrentLevelTalentByTalentTreeId(talentTreeId);
        return GetTalentByTalentTreeIdAndLevel(talentTreeId, current == null ? 1 : Level(current) + 1);
    }

    public T GetMaxLevelTalentByTalentTreeId(long talentTreeId)
    {
        T result = null;
        foreach (T info in m_DataByInternalID.Values)
        {
            if (TreeId(info) == talentTreeId && (result == null || Level(info) > Level(result)))
                result = info;
        }
        return result;
    }

    /// <summary>
    /// The row of a talent tree node at that level; null when the node has no such level.
    /// </summary>
    public T GetTalentByTalentTreeIdAndLevel(long talentTreeId, int level)
    {
        foreach (T info in m_DataByInternalID.Values)
        {
            if (TreeId(info) == talentTreeId && Level(info) == level)
                return info;
        }
        return null;
    }
}
