using UnityEngine;

/// <summary>
/// One phase marker on the kingdom task's progress bar: its phase number, whether its reward can be
/// claimed (notify dot) and whether it is completed. Select lights this marker and clears the
/// selection of the other markers beside it.
/// </summary>
public class KingdomTaskTargetItem : MonoBehaviour
{
    /// <summary>
    /// The tappable sprite; a direct child of the marker.
    /// </summary>
    public UISprite ButtonSprite;
    [SerializeField] private UILabel _labelPhase;
    [SerializeField] private GameObject _selected;
    [SerializeField] private GameObject _notify;
    [SerializeField] private GameObject _completed;

    public KingdomTaskRewardInfo RewardInfo { get; private set; }
    public int Phase { get; private set; }

    public bool HasNotify
    {
        set { NGUITools.SetActive(_notify, value); }
    }

    public bool HasCompleted
    {
        set { NGUITools.SetActive(_completed, value); }
    }

    public void SetData(KingdomTaskRewardInfo rewardInfo, int phase)
    {
        RewardInfo = rewardInfo;
        Phase = phase;
        _labelPhase.text = phase.ToString();
        NGUITools.SetActive(_selected, false);
    }

    public void Select()
    {
        KingdomTaskTargetItem[] items = transform.parent.GetComponentsInChildren<KingdomTaskTargetItem>();
        for (int i = 0; i < items.Length; i++)
        {
            NGUITools.SetActive(items[i]._selected, false);
        }
        NGUITools.SetActive(_selected, true);
    }
}
