using UI;
using UnityEngine;

/// <summary>
/// One package of the anniversary sale: its poster, name, price and how many purchases are left. A
/// tap shows the package in the purchase popup.
/// </summary>
public class AnniversaryIapSlot : MonoBehaviour
{
	public UITexture m_Icon;
	public UILabel m_Name;
	public UILabel m_Price;
	public UILabel m_LeftCount;

	private AnniversaryIapMainInfo _iapMainInfo;

	/// <summary>
	/// Purchases left of the package; 0 means sold out.
	/// </summary>
	public long LeftCount
	{
		get { return _iapMainInfo == null ? 0 : AnniversaryIapPayload.Instance.GetIapPackageRemained(_iapMainInfo.internalId); }
	}

	public void SetData(AnniversaryIapMainInfo iapMainInfo)
	{
		_iapMainInfo = iapMainInfo;
		BuilderFactory.Instance.HandyBuild(m_Icon, iapMainInfo.IconPath, null);
		m_Name.text = iapMainInfo.Name;
		IAPPackageInfo packageInfo = iapMainInfo.IapPackageInfo;
		m_Price.text = packageInfo != null ? PaymentManager.Instance.GetFormattedPrice(packageInfo.productId, packageInfo.pay_id) : string.Empty;
		m_LeftCount.text = LeftCount.ToString();
		UIEventListener.Get(gameObject).onClick = OnSlotClicked;
	}

	private void OnSlotClicked(GameObject go)
	{
		if (_iapMainInfo != null)
			UIManager.inst.OpenPopup("Anniversary/AnniversaryIapPopup", new AnniversaryIapPopup.Parameter { annvIapMainInfo = _iapMainInfo });
	}

	public void ClearData()
	{
		BuilderFactory.Instance.Release(m_Icon);
		_iapMainInfo = null;
	}
}
