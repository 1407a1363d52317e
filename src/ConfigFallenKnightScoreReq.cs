using System.Collections.Generic;

/// <summary>
/// A points threshold of the fallen knight event: reaching IndividualReqScore alone and
/// AllianceReqScore as an alliance gives the alliance fund and honor and up to six item rewards
/// (item id and count, as text).
/// </summary>
public class FallenKnightScoreReqInfo : FallenKnightRewards
{
    [Config(Name = "individual_req_score")]
    public long IndividualReqScore;

    [Config(Name = "alliance_req_score")]
    public long AllianceReqScore;
}

public class ConfigFallenKnightScoreReq : ConfigTable<FallenKnightScoreReqInfo>
{
    public List<FallenKnightScoreReqInfo> GetScoreReqList()
    {
        return GetRows();
    }

    /// <summary>
    /// The number of a threshold: its place in the table, counted from 1; 0 for a row not in it.
    /// </summary>
    public int GetScoreInfoId(FallenKnightScoreReqInfo info)
    {
        return GetRows().IndexOf(info) + 1;
    }
}
