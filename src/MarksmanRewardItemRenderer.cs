using UnityEngine;

/// <summary>
/// A lucky archer reward: its item and amount, with the rare mark for the group's rare rewards.
/// On the board (PICK) a reward already won is covered by the opened mark; in the list of what the
/// round won (RECORD) the shot that won it is shown.
/// </summary>
public class MarksmanRewardItemRenderer : MonoBehaviour
{
    public ItemIconRenderer itemIcon;
    public GameObject openedMark;
    public GameObject rareMark;
    public UILabel stepLabel;

    private MarksmanData.RewardData _rewardData;
    private MarksmanData.RewardType _rewardType;

    public MarksmanData.RewardData RewardData
    {
        get { return _rewardData; }
    }

    public void SetData(MarksmanData.RewardData rewardData, MarksmanData.RewardType rewardType)
    {
        _rewardData = rewardData;
        _rewardType = rewardType;
        UpdateUI();
    }

    private void UpdateUI()
    {
        LuckyArcherRewardsInfo info = _rewardData != null ? _rewardData.Info : null;
        if (info != null)
            itemIcon.SetData(info.itemId, "X " + Utils.FormatThousands(info.value.ToString()), true);
        if (rareMark != null)
            NGUITools.SetActive(rareMark, info != null && info.IsRare);

        bool opened = _rewardData != null && _rewardData.RewardOpenedStep > 0;
        if (openedMark != null)
            NGUITools.SetActive(openedMark, _rewardType == MarksmanData.RewardType.PICK && opened);
        if (stepLabel != null)
        {
            NGUITools.SetActive(stepLabel.gameObject, _rewardType == MarksmanData.RewardType.RECORD && opened);
            if (opened)
                stepLabel.text = _rewardData.RewardOpenedStep.ToString();
        }
    }
}
