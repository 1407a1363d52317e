using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// Shows the pit explore sign-up state: how many have signed up and which alliance members.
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

	private List<long> _signupAllianceMembers;
	private Action<bool, object> _signedCallback;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter param = orgParam as Parameter;
		_signupAllianceMembers = param.signupAllianceMembers;
		_signedCallback = param.signedCallback;
		m_SignupCountLabel.text = string.Format("{0}/{1}", param.signupCount, PitExplorePayload.Instance.SignupMaxMembers);
	}

	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
