/// <summary>
/// The Merlin tower feature's client state.
/// </summary>
public class MerlinTowerPayload
{
	private static MerlinTowerPayload _instance;

	public static MerlinTowerPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MerlinTowerPayload();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The player's tower state.
	/// </summary>
	public UserMerlinTowerData UserData = new UserMerlinTowerData();

	/// <summary>
	/// Whether the troops in the tower fill the march capacity bought so far.
	/// </summary>
	public bool IsTroopCapacityFull
	{
		get { return UserData.troopCount >= UserData.capacity; }
	}

	/// <summary>
	/// Whether the player's gathering march at the tower mine took the dragon.
	/// </summary>
	public bool IsGatherWithDragon
	{
		get { return UserData.mineWithDragon; }
	}

	/// <summary>
	/// The shop state the last benefit purchase returned.
	/// </summary>
	public MerlinTowerBoughtBenefit BoughtBenefit = new MerlinTowerBoughtBenefit();

	/// <summary>
	/// Buys a benefit of the tower shop (MagicTowerShopInfo internal id); on success the reply goes
	/// into BoughtBenefit before callback runs.
	/// </summary>
	public void SendBuyBenefitRequest(System.Action<bool, object> callback, long shopId)
	{
		System.Collections.Hashtable postData = new System.Collections.Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		postData.Add("shop_id", shopId);
		RequestManager.inst.SendRequest("MagicTower:buyBenefit", postData, delegate (bool ret, object data)
		{
			if (ret)
				BoughtBenefit.Decode(data as System.Collections.Hashtable);
			if (callback != null)
				callback(ret, data);
		}, true);
	}

	/// <summary>
	/// Called by the boot with the other payloads: loads the player's tower state and trials
	/// progress (the call's name is our reading; the first commit names none).
	/// </summary>
	public void Initialize()
	{
		RequestManager.inst.SendLoader("MagicTower:getUserInfo", null, delegate (bool ret, object data)
		{
			System.Collections.Hashtable info = data as System.Collections.Hashtable;
			if (!ret || info == null)
				return;
			UserData.Decode(info["tower"] as System.Collections.Hashtable);
			MerlinTrialsHelper.inst.Decode(info["trials"] as System.Collections.Hashtable);
		}, true);
	}
}
