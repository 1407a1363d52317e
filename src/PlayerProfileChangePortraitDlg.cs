using System.Collections;
using UI;
using UnityEngine;

/// <summary>
/// The player's choice of portrait, opened from the profile: one PlayerProfilePortaitRender for each
/// portrait the dialog holds, numbered in their order, the player's own highlighted. Tapping one
/// highlights it; confirming sends it (Player:setHead), the reply's user row changes the player's
/// portrait, and the dialog goes back to the profile, which shows it.
/// </summary>
public class PlayerProfileChangePortraitDlg : Dialog
{
	public PlayerProfilePortaitRender[] portraits;

	private int _selected;

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		for (int i = 0; i < portraits.Length; i++)
		{
			portraits[i].index = i;
			portraits[i].Init();
			UIEventListener.Get(portraits[i].gameObject).onClick = OnPortraitClick;
		}
		Select(PlayerData.inst.userData.portrait);
	}

	private void OnPortraitClick(GameObject go)
	{
		Select(go.GetComponent<PlayerProfilePortaitRender>().index);
	}

	public void Select(int index)
	{
		_selected = index;
		for (int i = 0; i < portraits.Length; i++)
		{
			if (portraits[i].index == index)
				portraits[i].HighLight();
			else
				portraits[i].Normal();
		}
	}

	public void OnConfirmBtnClick()
	{
		if (_selected == PlayerData.inst.userData.portrait)
		{
			UIManager.inst.BackToPreDlg();
			return;
		}
		Hashtable postData = new Hashtable();
		postData["portrait"] = _selected;
		MessageHub.inst.GetPortByAction(ServerConst.str_class_player + ":" + ServerConst.str_method_setHead).SendRequest(postData, (bool ret, object data) =>
		{
			if (ret)
				UIManager.inst.BackToPreDlg();
		}, true);
	}

	public void OnBackBtnClick()
	{
		UIManager.inst.BackToPreDlg();
	}
}
