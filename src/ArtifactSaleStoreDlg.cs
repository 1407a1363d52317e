/*
 * Runs the artifact sale store dialog. On show it fills the gold label, builds one pooled
 * ArtifactNormalSaleItemRenderer per shop config entry in priority order, and refreshes the
 * special sale view. A purchase finished from any row refreshes only the special sale view, and
 * user data updates for the local player refresh only the gold label. OnHide unsubscribes, unhooks
 * and returns every row, and clears the special sale view.
 */
using DB;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class ArtifactSaleStoreDlg : Dialog {
	public UILabel currency;
	public ArtifactSpecialSaleView specialSaleView;
	public UIScrollView scrollView;
	public UITable table;
	public GameObject itemPrefab;
	public GameObject itemRoot;
	private Dictionary<int, ArtifactNormalSaleItemRenderer> _itemDict = new Dictionary<int, ArtifactNormalSaleItemRenderer>();
	private GameObjectPool _itemPool = new GameObjectPool();

	public override void OnShow(UIControler.UIParameter orgParam) {
		base.OnShow(orgParam);
		// The pool must be ready before UpdateUI creates rows from it.
		this._itemPool.Initialize(this.itemPrefab, this.itemRoot);
		this.AddEventHandler();
		this.UpdateTips();
		this.UpdateUI();
		this.UpdateSpecialSaleUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam) {
		base.OnHide(orgParam);
		this.RemoveEventHandler();
		this.ClearData();
		this.specialSaleView.ClearData();
	}

	#region Event Handler
	public void OnBuyGoldBtnPressed() {
		OperationTrace.TraceClickGetMoreButton(gameObject.name);
		Utils.ShowIAPStore();
	}

	private void UpdateTips() {
		this.currency.text = Utils.FormatThousands(PlayerData.inst.userData.currency.gold.ToString());
	}
	#endregion

	#region Private
	private void UpdateUI() {
		this.ClearData();
		List<ArtifactShopInfo> data = ConfigManager.inst.DB_ArtifactShop.GetArtifactShopInfoList();
		if (data != null) {
			// Sorts by ascending priority, so an entry with priority 1 comes before one with
			// priority 5. The keys in _itemDict follow this sorted order.
			data.Sort((ArtifactShopInfo a, ArtifactShopInfo b) => {
				return a.priority.CompareTo(b.priority);
			});
			for (int i = 0; i < data.Count; i++) {
				ArtifactNormalSaleItemRenderer renderer = this.CreateItemRenderer(data[i]);
				this._itemDict.Add(i, renderer);
			}
		}
		this.Reposition();
	}

	private void UpdateSpecialSaleUI() {
		this.specialSaleView.UpdateUI();
	}

	private void OnArtifactBuyFinished() {
		this.UpdateSpecialSaleUI();
	}

	private void ClearData() {
		foreach (var item in this._itemDict) {
			// Each row's own ClearData drops its user-data subscription before the row returns to
			// the pool. Its onBuyFinished hook is also removed, because CreateItemRenderer adds it
			// again on every reuse.
			item.Value.ClearData();
			item.Value.onBuyFinished -= this.OnArtifactBuyFinished;
			GameObject go = item.Value.gameObject;
			go.SetActive(false);
			this._itemPool.Release(go);
		}
		this._itemDict.Clear();
		this._itemPool.Clear();
	}

	private void Reposition() {
		this.table.repositionNow = true;
		this.table.Reposition();
		this.scrollView.ResetPosition();
		// Toggling the scroll view off and on runs its OnDisable and OnEnable after the table has
		// been laid out again.
		this.scrollView.gameObject.SetActive(false);
		this.scrollView.gameObject.SetActive(true);
	}

	private ArtifactNormalSaleItemRenderer CreateItemRenderer(ArtifactShopInfo artifactShopInfo) {
		GameObject go = this._itemPool.AddChild(this.table.gameObject);
		go.SetActive(true);
		ArtifactNormalSaleItemRenderer renderer = go.GetComponent<ArtifactNormalSaleItemRenderer>();
		renderer.SetData(artifactShopInfo);
		renderer.onBuyFinished += this.OnArtifactBuyFinished;
		return renderer;
	}
	#endregion

	#region Event Hanlder
	private void OnUserDataUpdated(long uid) {
		if (uid == PlayerData.inst.uid) {
			this.UpdateTips();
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
