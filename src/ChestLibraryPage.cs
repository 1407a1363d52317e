/*
 * Shows the chests waiting in the alliance vault: NotifyUpdate fetches the list from the server,
 * OnVaultList decodes it into three index-aligned lists and builds one row per chest through
 * ChestPage.ShowRows, and OnSecondTick rewrites each row's sender, gold and countdown. Tapping a
 * row claims that chest and then refetches everything.
 */
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The chests members sent that wait in the alliance's vault for the player to open, as the server
/// lists them, each with its sender, its gold and the time left to open it.
/// </summary>
public class ChestLibraryPage : ChestPage
{
    public UILabel mUnopenedCount;

    /// <summary>
    /// Kept parallel with _chestIds and _expireTimes: index i of each describes the same chest, in
    /// the server's order, which the rows and OnSecondTick rely on.
    /// </summary>
    private List<AllianceChestHistoryData> _chests = new List<AllianceChestHistoryData>();
    private List<long> _chestIds = new List<long>();
    private List<long> _expireTimes = new List<long>();

    public override void NotifyUpdate()
    {
        mUnopenedCount.text = AllianceTreasuryCountManager.Instance.UnOpenedChestCount.ToString();
        MessageHub.inst.GetPortByAction("TreasuryVault:getTreasuryVaultList").SendRequest(new Hashtable(), OnVaultList, true);
    }

    private void OnVaultList(bool ret, object orgData)
    {
        Hashtable data;
        // The this == null test uses Unity's object comparison to drop a reply that arrives after
        // the page was destroyed.
        if (!ret || !DatabaseTools.CheckAndParseOrgData(orgData, out data) || this == null)
            return;
        _chests.Clear();
        _chestIds.Clear();
        _expireTimes.Clear();
        ArrayList list = data["list"] as ArrayList;
        if (list != null)
        {
            foreach (Hashtable row in list)
            {
                AllianceChestHistoryData chest = new AllianceChestHistoryData();
                chest.Decode(row);
                long chestId = 0;
                long expireTime = 0;
                DatabaseTools.UpdateData(row, "chest_id", ref chestId);
                DatabaseTools.UpdateData(row, "expire_time", ref expireTime);
                _chests.Add(chest);
                _chestIds.Add(chestId);
                _expireTimes.Add(expireTime);
            }
        }
        ShowRows(_chests.Count, (item, i) =>
        {
            // Copied per row so each tap's closure keeps its own id even after the lists are
            // cleared by a later reply.
            long chestId = _chestIds[i];
            ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(_chests[i].configId);
            item.SetDetails(info != null ? info.LocName : string.Empty, string.Empty, () => Open(chestId));
        });
        // Fills the countdowns at once instead of leaving them blank until the next second.
        OnSecondTick(NetServerTime.inst.ServerTimestamp);
    }

    /// <summary>
    /// serverTime: the server time now, as Oscillator's second event gives it.
    /// </summary>
    public void OnSecondTick(int serverTime)
    {
        for (int i = 0; i < _items.Count && i < _chests.Count; i++)
        {
            // Example: expire_time 1000 at serverTime 940 leaves 60 seconds; a past expiry shows
            // 0.
            long left = _expireTimes[i] - serverTime;
            _items[i].mInfo.text = _chests[i].senderName + "  " + Utils.FormatThousands(_chests[i].gold.ToString()) + "  " + Utils.FormatTime(left > 0 ? left : 0);
        }
    }

    private void Open(long chestId)
    {
        MessageHub.inst.GetPortByAction("TreasuryVault:claimTreasury").SendRequest(Utils.Hash("chest_id", chestId), (ret, data) =>
        {
            // A successful claim refreshes the unopened count and the list.
            if (ret && this != null)
                NotifyUpdate();
        }, true);
    }
}
