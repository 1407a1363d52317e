using System.Collections;
using UI;
using UnityEngine;

/// <summary>
/// Shows the policy notice that comes with the user data at login. Loading waits while it is open
/// and goes on to the next step once it is closed.
/// </summary>
public class NoticePopup : Popup
{
	public class Parameter : PopupParameter
	{
		/// <summary>The server's "policies" entry; its "title" and "content" are shown.</summary>
		public Hashtable ht;
	}

	[SerializeField]
	private UILabel _labelTitle;
	[SerializeField]
	private UILabel _labelContent;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Hashtable policies = (orgParam as Parameter).ht;
		// Labels not assigned in the prefab are skipped; the notice still holds up loading.
		if (_labelTitle != null)
		{
			_labelTitle.text = policies["title"] as string;
		}
		if (_labelContent != null)
		{
			_labelContent.text = policies["content"] as string;
		}
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		Preloader.inst.OnInitDataFinish();
	}

	public void OnConfirmClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
