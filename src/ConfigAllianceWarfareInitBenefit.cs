using System.Collections.Generic;

/// <summary>
/// The benefits both sides of an alliance war fight with from the start.
/// </summary>
public class AllianceWarfareInitBenefit
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits;
}

public class ConfigAllianceWarfareInitBenefit : ConfigTable<AllianceWarfareInitBenefit>
{
    /// <summary>
    /// The table's row (the first, by internal id); null while the table is empty.
    /// </summary>
    public AllianceWarfareInitBenefit GetInitBenefit()
    {
        List<AllianceWarfareInitBenefit> rows = GetRows();
        return rows.Count > 0 ? rows[0] : null;
    }
}
