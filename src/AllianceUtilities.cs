using DB;

public static class AllianceUtilities
{
    /// <summary>
    /// The members of each rank (titles VASSAL..DUKE) and of the whole alliance, from the member
    /// rows the server sent; the online counts start at 0 until the members' push channels are
    /// asked.
    /// </summary>
    public static void CalculateMembers(AllianceData alliance, out int totalDukes, out int totalBarons, out int totalKnights, out int totalVassals, out int total, out int onlineDukes, out int onlineBarons, out int onlineKnights, out int onlineVassals, out int online)
    {
        totalDukes = totalBarons = totalKnights = totalVassals = total = 0;
        onlineDukes = onlineBarons = onlineKnights = onlineVassals = online = 0;
        foreach (AllianceMemberData member in alliance.members.datas.Values)
        {
            if (member.status == AllianceMemberStatus.STATUS_ASKING || member.status == AllianceMemberStatus.STATUS_INVITE)
                continue;
            total++;
            switch (member.title)
            {
                case (int)AllianceManager.Rank.DUKE:
                    totalDukes++;
                    break;
                case (int)AllianceManager.Rank.BARON:
                    totalBarons++;
                    break;
                case (int)AllianceManager.Rank.KNIGHT:
                    totalKnights++;
                    break;
                case (int)AllianceManager.Rank.VASSAL:
                    totalVassals++;
                    break;
            }
        }
    }
}
