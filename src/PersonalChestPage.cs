using System.Collections.Generic;
using DB;

/// <summary>
/// The chests the player still holds; each can be sent to the alliance.
/// </summary>
public class PersonalChestPage : ChestPage
{
    public override void NotifyUpdate()
    {
        List<UserTreasureChestData> chests = DBManager.inst.DB_UserTreasureChest.GetUserChests(PlayerData.inst.uid).FindAll(data => data.CanSend);
        ShowRows(chests.Count, (item, i) =>
        {
            UserTreasureChestData chest = chests[i];
            item.SetDetails(chest.Name, string.Empty, () => Send(chest));
        });
    }

    private void Send(UserTreasureChestData chest)
    {
        MessageHub.inst.GetPortByAction("TreasuryVault:sendUserTreasury").SendRequest(Utils.Hash("chest_id", chest.chestId), null, true);
    }
}
