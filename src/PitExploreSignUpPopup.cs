using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// Shows the pit explore sign-up state: how many have signed up and which alliance members, and
/// the gold it costs. Signing up goes to the server ("Abyss:signUp", our reading of the call);
/// the reply's event state is decoded and signedCallback gets the result.
/// </summary>
public class PitExploreSignUpPopup : UI.Popup
{
	public class Parameter : PopupParameter
	{
		public long signupCount;
		public List<long> signupAllianceMembers;
		public Action<bool, object> signedCallback;
	}

	[SerializeField]
	private UILabel m_SignupCountLabel;
	[SerializeField]
	private UILabel m_MembersLabel;
	[SerializeField]
	private UILabel m_CostLabel;

	private List<long> _signupAllianceMembers;
	private Action<bool, object> _signedCallback;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter param = orgParam as Parameter;
		_signupAllianceMembers = param.signupAllianceMembers;
		_signedCallback = param.signedCallback;
		m_SignupCountLabel.text = string.Format("{0}/{1}", param.signupCount, PitExplorePayload.Instance.SignupMaxMembers);
		List<string> names = new List<string>();
		foreach (long uid in _signupAllianceMembers)
		{
			UserData user = DBManager.inst.DB_User.Get(uid);
			if (user != null)
				names.Add(user.userName);
		}
		m_MembersLabel.text = string.Join(", ", names.ToArray());
		Utils.SetPriceToLabel(m_CostLabel, PitExplorePayload.Instance.NeedGoldAmount2Signup);
	}

	public void OnSignupPressed()
	{
		if (PlayerData.inst.userData.currency.gold < PitExplorePayload.Instance.NeedGoldAmount2Signup)
		{
			Utils.ShowNotEnoughGoldTip();
			return;
		}
		MessageHub.inst.GetPortByAction("Abyss:signUp").SendRequest(null, (bool ret, object data) =>
		{
			if (ret)
				PitExplorePayload.Instance.Decode(data as Hashtable);
			if (_signedCallback != null)
				_signedCallback(ret, data);
			if (ret)
				UIManager.inst.ClosePopup(ID);
		}, true);
	}

	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
