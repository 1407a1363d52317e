/*
 * Asks the alliance officer to confirm starting the fallen knight siege at the chosen difficulty.
 * Confirming sends the start to the server and, once it succeeded, reloads the event state so the
 * event screen switches to the running siege.
 */
using System.Collections;
using UI;

public class ActivityFallenKnightStartPopup : Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public int difficluty;
	}

	public UILabel difficultyLabel;

	private int difficulty;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter param = orgParam as Parameter;
		if (param != null)
			difficulty = param.difficluty;
		difficultyLabel.text = difficulty.ToString();
	}

	public void OnConfirmBtnPressed()
	{
		Hashtable postData = new Hashtable();
		postData["difficulty"] = difficulty;
		RequestManager.inst.SendRequest("activity:startKnightActivity", postData, delegate (bool ret, object data)
		{
			if (ret)
				ActivityManager.Intance.LoadKnightActivityData();
		}, true);
		UIManager.inst.ClosePopup(ID, null);
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID, null);
	}
}
