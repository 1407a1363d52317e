using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// The custom lottery feature's client state.
/// </summary>
public class LotteryDiyPayload
{
	private static LotteryDiyPayload _instance;

	public static LotteryDiyPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LotteryDiyPayload();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Where a lottery item is shown; item tips are placed by it.
	/// </summary>
	public enum LotteryArea
	{
		LEFT,
		RIGHT,
	}

	private LotteryDiyBaseData _lotteryData = new LotteryDiyBaseData();

	/// <summary>
	/// The current lottery event; the server's replies are merged into it (Decode). Before any,
	/// its times are 0, so no event runs.
	/// </summary>
	public LotteryDiyBaseData LotteryData
	{
		get { return _lotteryData; }
	}

	/// <summary>
	/// Whether the lottery event runs now (server time within its start and end).
	/// </summary>
	public bool CanLotteryShow()
	{
		long now = NetServerTime.inst.ServerTimestamp;
		return _lotteryData != null && _lotteryData.StartTime <= now && now < _lotteryData.EndTime;
	}

	/// <summary>
	/// Called by the boot with the other payloads: fetches the event, as the dice event does, so
	/// that its entry on the public HUD (LotteryDiyHUD) knows whether it runs.
	/// </summary>
	public void Initialize()
	{
		RequestLotteryInfo(null);
	}

	/// <summary>
	/// Fetches the event state first, then opens group picking when the previous draw round is
	/// finished and resumes the draw screen otherwise; a failed request opens nothing. The action
	/// and screen names (here, pick and draw) follow the sibling lucky-draw feature ("casino:*",
	/// "Marksman/Marksman*Dlg").
	/// </summary>
	public void ShowFirstLotteryScene()
	{
		RequestLotteryInfo((ret, data) =>
		{
			if (ret)
			{
				if (_lotteryData.IsPrevLotteryFinished)
				{
					UI.UIManager.inst.OpenDlg("LotteryDiy/LotteryDiyPickDlg", null, true);
				}
				else
				{
					UI.UIManager.inst.OpenDlg("LotteryDiy/LotteryDiyPlayDlg", null, true);
				}
			}
		});
	}

	private void RequestLotteryInfo(Action<bool, object> callback)
	{
		SendAndDecode("casino:getLotteryInfo", new Hashtable(), callback);
	}

	/// <summary>
	/// Sends the ids of the rewards picked from the rank pools; the reply's board is merged into the
	/// event data before the callback runs.
	/// </summary>
	public void PickRewards(List<long> rewardIds, Action<bool, object> callback)
	{
		Hashtable postData = new Hashtable();
		postData.Add("ids", new ArrayList(rewardIds));
		SendAndDecode("casino:lotteryPick", postData, callback);
	}

	/// <summary>
	/// Draws the board's slot at index (1..), spending the step's cost of the spend item.
	/// </summary>
	public void OpenLottery(int index, Action<bool, object> callback)
	{
		Hashtable postData = new Hashtable();
		postData.Add("index", index);
		SendAndDecode("casino:lotteryOpen", postData, callback);
	}

	/// <summary>Sends the player's request (its uid added) and decodes the reply into the event data.</summary>
	private void SendAndDecode(string action, Hashtable postData, Action<bool, object> callback)
	{
		postData.Add("uid", PlayerData.inst.uid);
		MessageHub.inst.GetPortByAction(action).SendRequest(postData, (ret, data) =>
		{
			if (ret)
			{
				_lotteryData.Decode(data as Hashtable);
			}
			if (callback != null)
			{
				callback(ret, data);
			}
		}, true);
	}
}
