using System.Collections.Generic;
using DB;

/// <summary>
/// The chests the player has sent to the alliance, newest first, with the day each was sent.
/// </summary>
public class AllianceChestPage : ChestPage
{
    public override void NotifyUpdate()
    {
        List<UserTreasureChestData> chests = DBManager.inst.DB_UserTreasureChest.GetUserChests(PlayerData.inst.uid).FindAll(data => !data.CanSend);
        chests.Sort((a, b) => b.SendTime.CompareTo(a.SendTime));
        ShowRows(chests.Count, (item, i) => item.SetDetails(chests[i].Name, Utils.FormatTimeYYYYMMDD(chests[i].SendTime, "."), null));
    }
}
