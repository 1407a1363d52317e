/*
 * The face of one store package: its group name and poster, gold, price and purchases left, and
 * the buy button. Buying goes through IAPStorePackagePayload; OnPurchaseEnd gets the group's
 * internal id once the purchase finished. The store's details come from its rotator's button, so
 * no caller hands a detail callback.
 */
using System;
using I2.Loc;
using UnityEngine;

public class IAPStorePackagePanel : MonoBehaviour
{
	public UILabel m_PackageName;
	public UITexture m_Poster;
	public UILabel m_GoldCount;
	public UILabel m_Price;
	public UILabel m_LeftCount;
	public UIButton m_BuyButton;

	public Action OnPurchaseBegin;
	public Action<long> OnPurchaseEnd;
	public Action OnDetailButtonClicked;

	private IAPStorePackage m_StorePackage;

	public void SetData(IAPStorePackage storePackage)
	{
		m_StorePackage = storePackage;
		UpdateUI();
	}

	void UpdateUI()
	{
		IAPPackageInfo packageInfo = m_StorePackage.package;
		m_PackageName.text = ScriptLocalization.Get(m_StorePackage.group.name, true);
		BuilderFactory.Instance.HandyBuild(m_Poster, m_StorePackage.group.GraphPath, null);
		m_GoldCount.text = Utils.FormatThousands(packageInfo.gold.ToString());
		m_Price.text = PaymentManager.Instance.GetFormattedPrice(packageInfo.productId, packageInfo.pay_id);
		m_LeftCount.text = m_StorePackage.LeftPurchaseCount.ToString();
		m_BuyButton.isEnabled = m_StorePackage.CanPurchase;
	}

	public void OnBuyPressed()
	{
		if (!m_StorePackage.CanPurchase)
			return;

		if (OnPurchaseBegin != null)
			OnPurchaseBegin();

		IAPStorePackage storePackage = m_StorePackage;
		IAPStorePackagePayload.Instance.BuyProduct(storePackage.package.productId, storePackage.id, storePackage.group_id, () =>
		{
			if (OnPurchaseEnd != null)
				OnPurchaseEnd(storePackage.group.internalId);
		});
	}
}
