/*
 * Lists every configured alliance-war score-reward tier as a reward item and shows the player's
 * current score. On show it subscribes to OnUserScoreReady, starts a score load and builds the
 * list from cached data. When the reply arrives it updates the score label and rebuilds the list.
 * A claim inside any item is forwarded to the caller's onUserScoreClaimed.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class AllianceWarScoreRewardPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        /// <summary>
        /// Optional; called each time any reward item in the popup is claimed.
        /// </summary>
        public System.Action onUserScoreClaimed;
    }

    [SerializeField]
    private UILabel _labelCurrentScore;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _tableContainer;
    [SerializeField]
    private AllianceWarScoreRewardItem _rewardItemTemplate;

    private Parameter param;
    private readonly List<AllianceWarScoreRewardItem> _allPitRewardItem = new List<AllianceWarScoreRewardItem>();

    /// <summary>
    /// Each clone's claim event is subscribed here and removed again in DestroyAllRewardItem, so
    /// destroyed items keep no handler.
    /// </summary>
    private AllianceWarScoreRewardItem CreateRewardItem()
    {
        var obj = UnityEngine.Object.Instantiate<GameObject>(_rewardItemTemplate.gameObject);
        obj.transform.SetParent(_tableContainer.transform, false);
        obj.SetActive(true);
        var rewardItem = obj.GetComponent<AllianceWarScoreRewardItem>();
        rewardItem.OnUserScoreClaimed += OnUserScoreClaimedHandler;
        _allPitRewardItem.Add(rewardItem);
        return rewardItem;
    }

    private void DestroyAllRewardItem()
    {
        foreach (var rewardItem in _allPitRewardItem)
        {
            if (rewardItem)
            {
                rewardItem.OnUserScoreClaimed -= OnUserScoreClaimedHandler;
                UnityEngine.Object.Destroy(rewardItem.gameObject);
            }
        }
        _allPitRewardItem.Clear();
    }

    private void OnUserScoreClaimedHandler()
    {
        if (param != null && param.onUserScoreClaimed != null)
        {
            param.onUserScoreClaimed();
        }
    }

    /// <summary>
    /// The subscription is made before the load starts so the reply is not missed. UpdateUI runs
    /// immediately with whatever score is already cached.
    /// </summary>
    public override void OnShow(UIControler.UIParameter parameter)
    {
        base.OnShow(parameter);
        param = parameter as Parameter;
        // The template sits under the same grid, so it is hidden to keep it out of the layout.
        _rewardItemTemplate.gameObject.SetActive(false);
        AllianceWarPayload.Instance.OnUserScoreReady += OnUserScoreUpdate;
        AllianceWarPayload.Instance.LoadUserScoreRewardInfo(null);
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter parameter)
    {
        base.OnHide(parameter);
        // Matches the subscription in OnShow; without it a hidden popup would keep rebuilding on
        // later score loads.
        AllianceWarPayload.Instance.OnUserScoreReady -= OnUserScoreUpdate;
    }

    private void UpdateUI()
    {
        DestroyAllRewardItem();

        var allRewardInfo = ConfigManager.inst.DB_AllianceWarScoreReward.RewardInfoList;
        foreach (var rewardInfo in allRewardInfo)
        {
            var rewardItem = CreateRewardItem();
            rewardItem.SetData(rewardInfo);
        }

        _tableContainer.Reposition();
        _scrollView.ResetPosition();
    }

    private void OnUserScoreUpdate()
    {
        // The score fills the second format argument, after "0".
        _labelCurrentScore.text = Utils.XLAT("event_royal_battle_personal_score", new object[] { "0", AllianceWarPayload.Instance.UserScore });
        UpdateUI();
    }

    public void OnButtonCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
