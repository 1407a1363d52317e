using System;
using System.Collections;
using UI;

/// <summary>
/// The chest popup of a Merlin trials battle ("MerlinTrials/MerlinTrialsChestPopup"): a chest
/// that can be claimed is collected from the server ("MerlinTrials:collectChest", our reading of
/// the call), which updates the trials progress.
/// </summary>
public class MerlinTrialsChestPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public MerlinTrialsMainInfo merlinMainInfo;
        public MerlinChestStatus chestStatus;
        /// <summary>
        /// Called with true when the chest's rewards were collected.
        /// </summary>
        public Action<bool> onChestCollected;
    }

    public UILabel title;
    public UILabel tip;
    public UIButton collectButton;

    private Parameter _param;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _param = orgParam as Parameter;
        if (_param == null || _param.merlinMainInfo == null)
            return;
        title.text = Utils.XLAT(_param.merlinMainInfo.id + "_name");
        collectButton.isEnabled = _param.chestStatus == MerlinChestStatus.can_claim;
        tip.text = Utils.XLAT(_param.chestStatus == MerlinChestStatus.can_claim ? "trial_chest_can_claim_description" : "trial_chest_not_ready_description");
    }

    public void OnCollectClick()
    {
        if (_param == null || _param.chestStatus != MerlinChestStatus.can_claim)
            return;
        Hashtable postData = new Hashtable();
        postData["battle_id"] = _param.merlinMainInfo.internalId;
        RequestManager.inst.SendRequest("MerlinTrials:collectChest", postData, (ret, data) =>
        {
            Hashtable result = data as Hashtable;
            if (ret && result != null)
                MerlinTrialsHelper.inst.Decode(result["trials"] as Hashtable);
            if (_param.onChestCollected != null)
                _param.onChestCollected(ret);
            if (ret)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_trial_rewards_collect_success"), null, 3f, true);
                UIManager.inst.ClosePopup(ID);
            }
        }, true);
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
