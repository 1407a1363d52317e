using System.Collections;
using DB;
using UI;

/// <summary>
/// The popup that sends resources to an alliance member's city through the marketplace
/// ("AllianceSendTradePopup"), opened with the member, the tax and the marketplace's capacity. The
/// amounts are typed in, each kept within what the city holds and all together within the load; the
/// tax shows what arrives. "Alliance:sendTradeHelp" is our reading: the client names no call for it,
/// and it goes with the alliance's askForTradeHelp and cancelTradeHelp.
/// </summary>
public class AllianceSendResources : Popup
{
	private static readonly string[] ResourceKeys = { "food", "wood", "ore", "silver" };

	public UILabel nameLabel;
	public UILabel taxLabel;
	public UILabel loadLabel;
	public UILabel arriveLabel;
	/// <summary>The amounts to send, in the order of ResourceKeys.</summary>
	public UIInput[] amountInputs;
	public UIButton sendButton;
	public UIButton closeButton;

	private Parameter m_Param;
	private long[] m_Amounts = new long[ResourceKeys.Length];

	public override void OnCreate(UIControler.UIParameter orgParam)
	{
		base.OnCreate(orgParam);
		foreach (UIInput input in amountInputs)
			EventDelegate.Add(input.onChange, OnAmountChanged);
		EventDelegate.Add(sendButton.onClick, OnSendClick);
		EventDelegate.Add(closeButton.onClick, OnCloseClick);
	}

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		m_Param = orgParam as Parameter;
		UserData member = DBManager.inst.DB_User.Get(m_Param.Uid);
		nameLabel.text = member != null ? member.userName : string.Empty;
		taxLabel.text = (m_Param.TaxPercent * 100).ToString("0.##") + "%";
		OnAmountChanged();
	}

	/// <summary>
	/// Keeps each amount within what the city holds and what the load leaves after the ones before it.
	/// </summary>
	void OnAmountChanged()
	{
		long total = 0;
		for (int i = 0; i < ResourceKeys.Length; i++)
		{
			long amount;
			long.TryParse(amountInputs[i].value, out amount);
			long held = (long)PlayerData.inst.playerCityData.resources.GetCurrentResource((CityResourceInfo.ResourceType)i);
			amount = System.Math.Max(0, System.Math.Min(amount, System.Math.Min(held, m_Param.MaxResourceLoad - total)));
			m_Amounts[i] = amount;
			total += amount;
			if (amountInputs[i].value != string.Empty && amountInputs[i].value != amount.ToString())
				amountInputs[i].value = amount.ToString();
		}
		loadLabel.text = Utils.FormatThousands(total.ToString()) + "/" + Utils.FormatThousands(m_Param.MaxResourceLoad.ToString());
		arriveLabel.text = Utils.FormatThousands((total - (long)System.Math.Round(total * m_Param.TaxPercent)).ToString());
		sendButton.isEnabled = total > 0;
	}

	void OnSendClick()
	{
		Hashtable resource = new Hashtable();
		for (int i = 0; i < ResourceKeys.Length; i++)
		{
			if (m_Amounts[i] > 0)
				resource[ResourceKeys[i]] = m_Amounts[i];
		}
		Hashtable postData = Utils.Hash(
			"target_uid", m_Param.Uid,
			"k", m_Param.TargetLocation.K,
			"x", m_Param.TargetLocation.X,
			"y", m_Param.TargetLocation.Y,
			"resource", resource);
		MessageHub.inst.GetPortByAction("Alliance:sendTradeHelp").SendRequest(postData, (ret, data) =>
		{
			if (ret)
				OnCloseClick();
		}, true);
	}

	void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID);
	}

	public class Parameter : Popup.PopupParameter
	{
		/// <summary>The member who gets the resources.</summary>
		public long Uid;
		/// <summary>The share of the resources the trade costs, e.g. 0.12.</summary>
		public double TaxPercent;
		/// <summary>How much the marketplace can send at once.</summary>
		public int MaxResourceLoad;
		public Coordinate TargetLocation;
	}
}
