using UnityEngine;
using DB;

/// <summary>
/// One alliance member with a send button, as the trade screen shows the leader and each member of
/// an opened rank. Hidden while there is no member to show.
/// </summary>
public class AllianceHighLordPanel : MonoBehaviour
{
    public UITexture mPlayerIcon;
    public UILabel mPlayerName;
    public UILabel mPowerAmount;

    private AllianceMemberData _member;
    private System.Action<AllianceMemberData> _onSend;

    public void SetDetails(AllianceMemberData member, System.Action<AllianceMemberData> onSend)
    {
        _member = member;
        _onSend = onSend;
        UserData user = member != null ? DBManager.inst.DB_User.Get(member.uid) : null;
        gameObject.SetActive(user != null);
        if (user == null)
            return;
        CustomIconLoader.Instance.requestCustomIcon(mPlayerIcon, user.PortraitIconPath, user.Icon);
        LordTitlePayload.Instance.ApplyUserAvator(mPlayerIcon, user.LordTitle);
        mPlayerName.text = user.userName;
        mPowerAmount.text = Utils.FormatThousands(user.power.ToString());
    }

    public void OnSendBtnPressed()
    {
        if (_member != null && _onSend != null)
            _onSend(_member);
    }
}
