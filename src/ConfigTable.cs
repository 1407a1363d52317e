using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Common part of the config tables: BuildDB parses the file's rows into T (see ConfigParse) and
/// keeps them by their "id" column and by internal id. The tables add the lookups their callers
/// use. Before BuildDB the table is empty, so every lookup finds nothing.
/// </summary>
public abstract class ConfigTable<T> where T : new()
{
    protected Dictionary<string, T> m_DataByID = new Dictionary<string, T>();
    protected Dictionary<long, T> m_DataByInternalID = new Dictionary<long, T>();

    /// <summary>The rows in internal id order, sorted once after each change; null until asked for.</summary>
    private List<T> m_Rows;

    public virtual void BuildDB(object res)
    {
        new ConfigParse().Parse<T, string>(res as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
        m_Rows = null;
    }

    /// <summary>
    /// For a table that changes its rows after BuildDB: GetRows sorts them again.
    /// </summary>
    protected void RowsChanged()
    {
        m_Rows = null;
    }

    protected T GetByID(string id)
    {
        T info;
        if (id == null || !m_DataByID.TryGetValue(id, out info))
            return default(T);
        return info;
    }

    protected T GetByInternalID(long internalId)
    {
        T info;
        m_DataByInternalID.TryGetValue(internalId, out info);
        return info;
    }

    /// <summary>
    /// All rows in internal id order, a new list on each call.
    /// </summary>
    public List<T> GetRows()
    {
        if (m_Rows == null)
        {
            List<long> keys = new List<long>(m_DataByInternalID.Keys);
            keys.Sort();
            m_Rows = new List<T>(keys.Count);
            for (int i = 0; i < keys.Count; i++)
                m_Rows.Add(m_DataByInternalID[keys[i]]);
        }
        return new List<T>(m_Rows);
    }
}
