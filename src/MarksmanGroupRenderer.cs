using System;
using UnityEngine;

/// <summary>
/// A lucky archer reward group in the group picker: its name, the arrow that opens the list (on
/// the top row) and the mark of the group picked now. A click tells OnGroupNormalClick which group
/// was chosen.
/// </summary>
public class MarksmanGroupRenderer : MonoBehaviour
{
    public UILabel groupName;
    public GameObject arrow;
    public GameObject pickedStatus;

    public event Action<LuckyArcherGroupInfo> OnGroupNormalClick;

    private LuckyArcherGroupInfo _groupInfo;

    public LuckyArcherGroupInfo GroupInfo
    {
        get { return _groupInfo; }
    }

    public void SetData(LuckyArcherGroupInfo groupInfo)
    {
        _groupInfo = groupInfo;
        if (groupInfo != null)
            groupName.text = Utils.XLAT(groupInfo.GroupName);
        ShowPickedStatus(false);
    }

    public void ShowArrow(bool show)
    {
        if (arrow != null)
            NGUITools.SetActive(arrow, show);
    }

    public void ShowPickedStatus(bool show)
    {
        if (pickedStatus != null)
            NGUITools.SetActive(pickedStatus, show);
    }

    public void OnGroupClick()
    {
        if (OnGroupNormalClick != null)
            OnGroupNormalClick(_groupInfo);
    }
}
