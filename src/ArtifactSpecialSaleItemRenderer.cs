/*
 * Shows one time-limited artifact sale slot. SetData stores the sale record, subscribes to a
 * per-second tick and fills every widget, and ClearData removes that subscription. UpdateUI shows
 * either the empty-slot node or the artifact's name, images, normal and sale prices, remaining
 * stock and countdown, with a price turned red when the player's gold is below it. Buying opens
 * the gold store when gold is short; otherwise it opens a confirmation whose callback re-reads
 * this slot's record and redraws.
 */
using System.Collections.Generic;
using I2.Loc;

using UnityEngine;

public class ArtifactSpecialSaleItemRenderer : MonoBehaviour
{
	public UILabel timeLimitedText;
	public UILabel artifactName;
	public UILabel artifactLeftAmountText;
	public UILabel artifactNormalPriceText;
	public UILabel artifactSpecialPriceText;
	public UILabel artifactNoSpecialPriceText;
	public UITexture artifactTexture;
	public UITexture artifactFrame;
	public UIButton normalPriceButton;
	public UIButton specialPriceButton;
	public GameObject artifactDetailNode;
	public GameObject noArtifactSaleNode;

	/// <summary>
	/// Null means the slot has no sale, so every handler checks it before use.
	/// </summary>
	private ArtifactSpecialSaleData _specialSaleData = null;
	/// <summary>
	/// Used instead of red when the player can afford a price.
	/// </summary>
	private Color _priceOriginColor;
	/// <summary>
	/// Keeps later calls, which may see a label already turned red, from overwriting the saved
	/// color.
	/// </summary>
	private bool _priceOriginColorSaved;

	/// <summary>
	/// Subscribes to the per-second tick on every call, so each SetData must be paired with
	/// ClearData before the renderer is reused or released. The color of artifactNoSpecialPriceText
	/// at the first call becomes the non-red color for both price labels.
	/// </summary>
	public void SetData(ArtifactSpecialSaleData  specialSaleData)
	{
		_specialSaleData = specialSaleData;
		if (!_priceOriginColorSaved)
		{
			_priceOriginColor = artifactNoSpecialPriceText.color;
			_priceOriginColorSaved = true;
		}
		AddEventHandler();
		UpdateUI();
	}

	public void ClearData()
	{
		RemoveEventHandler();
	}

	public void OnBuyBtnPressed()
	{
		if (_specialSaleData == null)
		{
			return;
		}
		// The check uses the sale price, not initialPrice, so a player who can afford only the
		// discounted price still reaches the confirmation.
		if (PlayerData.inst.userData.currency.gold < _specialSaleData.Price)
		{
			OperationTrace.TraceClickGetMoreButton(name);
			Utils.ShowIAPStore(null);
		}
		else
		{

			ArtifactShopInfo artifactShopInfo = ConfigManager.inst.DB_ArtifactShop.Get(_specialSaleData.ConfigId);
			// A missing shop config passes 0 as the normal price. The callback looks the record up
			// again by Slot to pick up changed stock; if no record has that slot, Find returns
			// null and UpdateUI shows the empty node.
			ArtifactSalePayload.Instance.ShowArtifactBuyConfirm(_specialSaleData.ConfigId, artifactShopInfo == null ? 0 : artifactShopInfo.initialPrice, _specialSaleData.Price, ()=> {
				List<ArtifactSpecialSaleData> list = ArtifactSalePayload.Instance.GetArtifactSpecialSaleDataList();
				if (list != null)
				{
					this._specialSaleData = list.Find((ArtifactSpecialSaleData x) => x.Slot == this._specialSaleData.Slot);
				}
				else
				{
					this._specialSaleData = null;
				}
				this.UpdateUI();
			});
		}
	}

	public void OnArtifactPressed()
	{
		if (_specialSaleData != null)
		{
			ArtifactSalePayload.Instance.ShowArtifactDetail(_specialSaleData.ArtifactId);
		}
	}

	private void UpdateUI()
	{
		NGUITools.SetActive(artifactDetailNode, _specialSaleData != null);
		NGUITools.SetActive(noArtifactSaleNode, _specialSaleData == null);

		if (_specialSaleData == null)
		{
			return;
		}
		ArtifactShopInfo artifactShopInfo = ConfigManager.inst.DB_ArtifactShop.Get(_specialSaleData.ConfigId);
		if (artifactShopInfo != null)
		{
			// Both labels show the shop's initial price formatted with thousands separators, for
			// example 12500 as a grouped number.
			artifactNoSpecialPriceText.text = artifactNormalPriceText.text = Utils.FormatThousands(artifactShopInfo.initialPrice.ToString());
			artifactNoSpecialPriceText.color = PlayerData.inst.userData.currency.gold < artifactShopInfo.initialPrice ? Color.red : _priceOriginColor;
			// Only one button shows: the normal one when the sale price equals the shop price, the
			// special one when they differ. Without shop config neither button is toggled and both
			// keep their earlier state.
			NGUITools.SetActive(normalPriceButton.gameObject, artifactShopInfo.initialPrice == _specialSaleData.Price);
			NGUITools.SetActive(specialPriceButton.gameObject, artifactShopInfo.initialPrice != _specialSaleData.Price);
		}

		artifactSpecialPriceText.text = Utils.FormatThousands(_specialSaleData.Price.ToString());
		artifactSpecialPriceText.color = PlayerData.inst.userData.currency.gold < _specialSaleData.Price ? Color.red : _priceOriginColor;

		Dictionary<string, string> param = new Dictionary<string, string>();
		// NGUI color tags wrap the stock count, grey while stock is above zero and red otherwise,
		// with "[-]" closing the color. The result fills placeholder "0" of the localized text.
		param.Add("0", (_specialSaleData.LeftAmount > 0 ? "[CFCFCF]" : "[FF0000]") + Utils.FormatThousands(_specialSaleData.LeftAmount.ToString()) + "[-]");
		artifactLeftAmountText.text = ScriptLocalization.GetWithPara("artifact_temp_remaining_num", param);
		// Remaining time is EndTime minus the current server timestamp; for example, 3600 seconds
		// left formats as one hour.
		timeLimitedText.text = Utils.FormatTime(_specialSaleData.EndTime - NetServerTime.inst.ServerTimestamp,true,false,true);
		ArtifactInfo bpinfo = ConfigManager.inst.DB_Artifact.Get(_specialSaleData.ArtifactId);
		if (bpinfo != null)
		{
			artifactName.text = bpinfo.Name;
			BuilderFactory.Instance.HandyBuild(artifactFrame,bpinfo.TimeLimitedArtifactFramePath);
			BuilderFactory.Instance.HandyBuild(artifactTexture, bpinfo.ImagePath);
		}
		// When stock is gone, the visible buy button stays on screen but cannot be pressed.
		normalPriceButton.isEnabled = _specialSaleData.LeftAmount > 0;
		specialPriceButton.isEnabled = _specialSaleData.LeftAmount > 0;
	}

	private void OnSecondEvent(int time)
	{
		if (_specialSaleData == null)
		{
			return;
		}
		// Only the countdown is recomputed here, so the price colors and stock text keep the
		// values from the last UpdateUI.
		timeLimitedText.text = Utils.FormatTime(_specialSaleData.EndTime - NetServerTime.inst.ServerTimestamp, true, false, true);
	}

	void AddEventHandler()
	{
		// The handler attaches to a shared singleton event, so the renderer keeps receiving ticks
		// until RemoveEventHandler runs.
		Oscillator.Instance.secondEvent += this.OnSecondEvent;
	}

	void RemoveEventHandler()
	{
		Oscillator.Instance.secondEvent -= this.OnSecondEvent;
	}
}
