using UI;

/// <summary>
/// The daily-package subscription offer (SubscriptionSystem): while the player's subscription runs
/// it shows how long it still runs; else the price of the subscription product and a button that
/// buys it from the store. A paid purchase loads the subscription state again, which refreshes
/// the popup; an unpaid one is told by a toast.
/// </summary>
public class SubscibePopup : Popup
{
	public UILabel descriptionLabel;
	public UILabel stateLabel;
	public UILabel priceLabel;
	public UIButton subscribeButton;
	public UIButton closeButton;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		EventDelegate.Add(subscribeButton.onClick, OnSubscribeBtnPressed);
		EventDelegate.Add(closeButton.onClick, OnCloseBtnPressed);
		SubscriptionSystem.Instance.subscriptionSuccessEvent += UpdateUI;
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		EventDelegate.Remove(subscribeButton.onClick, OnSubscribeBtnPressed);
		EventDelegate.Remove(closeButton.onClick, OnCloseBtnPressed);
		SubscriptionSystem.Instance.subscriptionSuccessEvent -= UpdateUI;
	}

	private void UpdateUI()
	{
		SubscriptionSystem subscription = SubscriptionSystem.Instance;
		bool running = subscription.HasStarted() && subscription.IsActive();
		descriptionLabel.text = Utils.XLAT(running ? "iap_daily_gift_pack_subscribe_success_description" : "iap_daily_gift_pack_subscribe_description");
		stateLabel.text = running ? Utils.FormatTime(subscription.ExpireTime - NetServerTime.inst.ServerTimestamp, true, false, true) : string.Empty;
		priceLabel.text = running ? string.Empty : PaymentManager.Instance.GetFormattedPrice(subscription.ProductId, string.Empty);
		subscribeButton.gameObject.SetActive(!running && subscription.OpenSubscribe);
	}

	public void OnSubscribeBtnPressed()
	{
		PaymentManager.Instance.BuyProduct(SubscriptionSystem.Instance.ProductId, string.Empty, string.Empty, string.Empty, paid =>
		{
			if (paid)
				SubscriptionSystem.Instance.RequestSubscribeDataNonBlock();
			else
				UIManager.inst.toast.Show(Utils.XLAT("toast_iap_purchase_failed"));
		});
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
