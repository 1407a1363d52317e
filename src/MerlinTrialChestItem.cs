/*
 * Draws one progress chest on the trials screen in one of three states and handles taps on it.
 * Init reads the battle id from its data, asks MerlinTrialsHelper for the chest state and applies
 * it through the ChestStatus setter. A tap on an unclaimed chest opens the chest popup, whose
 * collect callback switches the chest to claimed.
 */
using UI;
using UnityEngine;

public class MerlinTrialChestItem : ComponentRenderBase
{
    public GameObject _chestCanClaim;
    public GameObject _chestClaimed;
    public GameObject _chestNotReady;
    public GameObject _effectGo;

    private long _battleId;
    private MerlinChestStatus _chestStatus;

    /// <summary>
    /// Write-only. Each state shows exactly one chest object and shows the glow effect only while
    /// the chest can be claimed. A value outside the three cases leaves the objects as they were.
    /// </summary>
    public MerlinChestStatus ChestStatus
    {
        set
        {
            _chestStatus = value;
            switch (_chestStatus)
            {
                case MerlinChestStatus.can_claim:
                    _chestCanClaim.SetActive(true);
                    _chestClaimed.SetActive(false);
                    _chestNotReady.SetActive(false);
                    _effectGo.SetActive(true);
                    break;

                case MerlinChestStatus.claimed:
                    _chestCanClaim.SetActive(false);
                    _chestClaimed.SetActive(true);
                    _chestNotReady.SetActive(false);
                    _effectGo.SetActive(false);
                    break;

                case MerlinChestStatus.not_ready:
                    _chestCanClaim.SetActive(false);
                    _chestClaimed.SetActive(false);
                    _chestNotReady.SetActive(true);
                    _effectGo.SetActive(false);
                    break;
            }
        }
    }

    public override void Init()
    {
        base.Init();

        MerlinTrialChestItemData chestItemData = data as MerlinTrialChestItemData;
        if (chestItemData == null)
        {
            // Without chest data, the item keeps whatever state it showed before.
            return;
        }

        _battleId = chestItemData.battleId;
        ChestStatus = MerlinTrialsHelper.inst.GetChestStatus(_battleId);
    }

    public void OnChestClick()
    {
        // A claimed chest shows a toast and does not reopen the popup.
        if (_chestStatus == MerlinChestStatus.claimed)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_trial_rewards_collect_success"), null, 3f, true);
            return;
        }

        // If no config entry exists for the battle id, the tap does nothing.
        MerlinTrialsMainInfo monsterInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(_battleId);

        if (monsterInfo != null)
        {
            UIManager.inst.OpenPopup("MerlinTrials/MerlinTrialsChestPopup", new MerlinTrialsChestPopup.Parameter()
            {
                merlinMainInfo = monsterInfo
                , chestStatus = _chestStatus
                , onChestCollected = (ret) =>
                {
                    // A false result leaves the chest in its current state.
                    if (ret)
                    {
                        ChestStatus = MerlinChestStatus.claimed;
                    }
                }
            });
        }
    }
}

public class MerlinTrialChestItemData : IComponentData
{
    public long battleId;
}
