using System.Collections.Generic;

/// <summary>
/// The ways to earn celebration score, listed in the celebration dialog.
/// </summary>
public class ConfigAllianceCelebrationScore : ConfigTable<ValhallaAllianceCelebrationScoreInfo>
{
    public List<ValhallaAllianceCelebrationScoreInfo> GetInfoList()
    {
        return GetRows();
    }
}
