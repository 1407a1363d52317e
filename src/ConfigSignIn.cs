using System.Collections.Generic;

/// <summary>
/// The reward of the Times-th day of the daily sign-in (counted from 1): the entries of drop
/// DropId.
/// </summary>
public class SignInData
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "times")]
    public int Times;

    [Config(Name = "drop_id")]
    public string DropId;

    public List<DropMainData> GetRewardList()
    {
        return ConfigManager.inst.DB_DropMain.GetDropMainDataList(DropId);
    }
}

public class ConfigSignIn : ConfigTable<SignInData>
{
    /// <summary>
    /// The row of a day; null when there is none.
    /// </summary>
    public SignInData GetByTimes(int times)
    {
        List<SignInData> rows = GetRows();
        return rows.Find(x => x.Times == times);
    }
}
