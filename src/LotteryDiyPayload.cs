using System.Collections;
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
	/// Called by the boot with the other payloads. The client code shows no server action or push
	/// for this feature, so there is nothing to load or register here.
	/// </summary>
	public void Initialize()
	{
	}

	/// <summary>
	/// Fetches the event state first, then opens group picking when the previous draw round is
	/// finished and resumes the draw screen otherwise; a failed request opens nothing. The action
	/// and screen names follow the sibling lucky-draw feature ("casino:*", "Marksman/Marksman*Dlg").
	/// </summary>
	public void ShowFirstLotteryScene()
	{
		Hashtable postData = new Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		MessageHub.inst.GetPortByAction("casino:getLotteryInfo").SendRequest(postData, (ret, data) =>
		{
			if (ret)
			{
				_lotteryData.Decode(data as Hashtable);
				if (_lotteryData.IsPrevLotteryFinished)
				{
					UI.UIManager.inst.OpenDlg("LotteryDiy/LotteryDiyPickDlg", null, true);
				}
				else
				{
					UI.UIManager.inst.OpenDlg("LotteryDiy/LotteryDiyPlayDlg", null, true);
				}
			}
		}, true);
	}
}
