/*
 * Shows one normal-sale shop row. SetData stores the shop entry, subscribes to user data updates,
 * and fills in the name, frame, image and price. Pressing buy sends a player short of gold to the
 * IAP store; otherwise it opens the confirm popup through ArtifactSalePayload and raises
 * onBuyFinished when that popup reports completion. The owner must call ClearData before reuse or
 * release so that the user-data subscription is removed.
 */
using DB;
using System;
using UnityEngine;

public class ArtifactNormalSaleItemRenderer : MonoBehaviour {
	public UILabel artifactName;
	public UITexture artifactFrame;
	public UITexture artifactTexture;
	public UILabel artifactSalePrice;
	/// <summary>
	/// Raised after a confirmed purchase; the store dialog uses it to refresh its special-sale
	/// view.
	/// </summary>
	public Action onBuyFinished;

	private ArtifactShopInfo _artifactShopInfo;
	private Color _artifactPriceColor;
	private bool _artifactPriceColorSaved;

	#region Public
	public void SetData(ArtifactShopInfo artifactShopInfo) {
		this._artifactShopInfo = artifactShopInfo;
		// The label's original color is kept so OnUserDataUpdated can restore it once gold is
		// enough again.
		if (!this._artifactPriceColorSaved) {
			this._artifactPriceColor = this.artifactSalePrice.color;
			this._artifactPriceColorSaved = true;
		}
		this.AddEventHandler();
		this.UpdateUI();
	}

	public void ClearData() {
		this.RemoveEventHandler();
	}
	#endregion

	#region Event Handler
	public void OnBuyBtnPressed() {
		if (this._artifactShopInfo == null) {
			return;
		}

		// Example: with 900 gold and a price of 1000 the player goes to the IAP store; with 1000
		// gold or more the confirm popup opens.
		if (PlayerData.inst.userData.currency.gold < this._artifactShopInfo.price) {
			OperationTrace.TraceClickGetMoreButton(gameObject.name);
			Utils.ShowIAPStore();
		} else {
			// Passes -1 for specialPrice, the same value the method uses when that argument is
			// omitted.
			ArtifactSalePayload.Instance.ShowArtifactBuyConfirm(this._artifactShopInfo.internalId, this._artifactShopInfo.price, -1, () => {
				if (this.onBuyFinished != null) {
					this.onBuyFinished();
				}
			});
		}
	}
	#endregion

	#region Private
	public void OnArtifactPressed() {
		if (this._artifactShopInfo != null) {
			ArtifactSalePayload.Instance.ShowArtifactDetail(this._artifactShopInfo.artifactId);
		}
	}

	private void UpdateUI() {
		if (this._artifactShopInfo == null) {
			return;
		}

		ArtifactInfo artifactInfo = ConfigManager.inst.DB_Artifact.Get(this._artifactShopInfo.artifactId);
		if (artifactInfo != null) {
			this.artifactName.text = artifactInfo.Name;
			BuilderFactory.Instance.HandyBuild(this.artifactFrame, artifactInfo.TimeLimitedArtifactFramePath, null);
			BuilderFactory.Instance.HandyBuild(this.artifactTexture, artifactInfo.ImagePath, null);
		}
		this.artifactSalePrice.text = Utils.FormatThousands(this._artifactShopInfo.price.ToString());

		// Red while gold is below the price, otherwise the normal color.
		if (PlayerData.inst.userData.currency.gold < this._artifactShopInfo.price) {
			this.artifactSalePrice.color = Color.red;
		} else {
			this.artifactSalePrice.color = this._artifactPriceColor;
		}
	}

	/// <summary>
	/// Re-runs only the price color check from UpdateUI, and only for the local player's uid, so
	/// updates for other users change nothing.
	/// </summary>
	private void OnUserDataUpdated(long uid) {
		if (this._artifactShopInfo == null) {
			return;
		}
		if (uid == PlayerData.inst.uid) {
			if (PlayerData.inst.userData.currency.gold < this._artifactShopInfo.price) {
				this.artifactSalePrice.color = Color.red;
			} else {
				this.artifactSalePrice.color = this._artifactPriceColor;
			}
		}
	}

	private void AddEventHandler() {
		DBManager.inst.DB_User.onDataUpdate += this.OnUserDataUpdated;
	}

	private void RemoveEventHandler() {
		DBManager.inst.DB_User.onDataUpdate -= this.OnUserDataUpdated;
	}
	#endregion
}
