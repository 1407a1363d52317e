/*
 * A lazily created shared object that talks to the server about artifact sales and opens the
 * related popups and dialogs. RequestServerData and BuyLimitedArtifact post to the server. On
 * success they rebuild the special sale list from the response, then pass the result to the
 * caller's callback. The equip, remove and replace calls only forward the result. The Show methods
 * for the store and the buy inventory first fetch sale data, so the opened views read a freshly
 * decoded list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class ArtifactSalePayload {
	private static ArtifactSalePayload _instance;
	/// <summary>
	/// Each successful load or buy replaces this list's contents in place.
	/// GetArtifactSpecialSaleDataList hands out this same list, so anyone holding it sees the new
	/// contents.
	/// </summary>
	private List<ArtifactSpecialSaleData> _artifactSpecialSaleDataList = new List<ArtifactSpecialSaleData>();

	public static ArtifactSalePayload Instance {
		get
		{
			if (null == ArtifactSalePayload._instance)
				ArtifactSalePayload._instance = new ArtifactSalePayload();
			return ArtifactSalePayload._instance;
		}
	}

	#region Public
	public List<ArtifactSpecialSaleData> GetArtifactSpecialSaleDataList() {
		return this._artifactSpecialSaleDataList;
	}

	/// <summary>
	/// The callback runs whether or not the request succeeded and receives the raw response data;
	/// on success it runs after Decode.
	/// </summary>
	public void RequestServerData(Action<bool, object> callback) {
		Hashtable postData = new Hashtable();
		postData.Add("world_id", PlayerData.inst.userData.world_id);
		RequestManager.inst.SendRequest("Artifact:loadArtifactSale", postData, (bool ret, object data) => {
			if (ret) {
				this.Decode(data as Hashtable);
			}
			if (callback != null) {
				callback(ret, data);
			}
		}, true);
	}

	/// <summary>
	/// The buy response is decoded the same way as a load, so the special sale list reflects the
	/// state after the purchase.
	/// </summary>
	public void BuyLimitedArtifact(long artifactShopId, int buyCount, Action<bool, object> callback) {
		Hashtable postData = new Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		postData.Add("world_id", PlayerData.inst.userData.world_id);
		postData.Add("config_id", artifactShopId);
		postData.Add("amount", buyCount);
		RequestManager.inst.SendRequest("Artifact:buyArtifact", postData, (bool ret, object data) => {
			if (ret) {
				this.Decode(data as Hashtable);
			}
			if (callback != null) {
				callback(ret, data);
			}
		}, true);
	}

	/// <summary>
	/// Unlike load and buy, these limited-artifact calls leave the special sale list untouched.
	/// </summary>
	public void EquipLimitedArtifact(long purchasedIndex, long artifactId, Action<bool, object> callback = null) {
		Hashtable postData = new Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		postData.Add("index", purchasedIndex);
		postData.Add("artifact_id", artifactId);
		RequestManager.inst.SendRequest("Artifact:equipLimit", postData, (bool ret, object data) => {
			if (callback != null) {
				callback(ret, data);
			}
		}, true);
	}

	public void RemoveLimitedArtifact(long purchasedIndex, long artifactId, Action<bool, object> callback = null) {
		Hashtable postData = new Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		postData.Add("index", purchasedIndex);
		postData.Add("artifact_id", artifactId);
		RequestManager.inst.SendRequest("Artifact:unequipLimit", postData, (bool ret, object data) => {
			if (callback != null) {
				callback(ret, data);
			}
		}, true);
	}

	/// <summary>
	/// Sends both the old and the new index and artifact pairs in one request.
	/// </summary>
	public void ReplaceLimitedArtifact(long oldPurchasedIndex, long oldArtifactId, long newPurchasedIndex, long newArtifactId, Action<bool, object> callback = null) {
		Hashtable postData = new Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		postData.Add("old_index", oldPurchasedIndex);
		postData.Add("old_artifact_id", oldArtifactId);
		postData.Add("new_index", newPurchasedIndex);
		postData.Add("new_artifact_id", newArtifactId);
		RequestManager.inst.SendRequest("Artifact:replaceLimit", postData, (bool ret, object data) => {
			if (callback != null) {
				callback(ret, data);
			}
		}, true);
	}

	public void ShowArtifactDetail(long artifactId) {
		UIManager.inst.OpenPopup("Artifact/ArtifactDetailsPopup", new ArtifactDetailsPopup.Parameter() { artifactId = artifactId });
	}

	/// <summary>
	/// A specialPrice of -1 is the default when no special price is given.
	/// </summary>
	public void ShowArtifactBuyConfirm(long artifactShopId, long normalPrice, long specialPrice = -1, Action onBuyFinished = null) {
		UIManager.inst.OpenPopup("Artifact/ArtifactConfirmBuyPopup", new ArtifactConfirmBuyPopup.Parameter() {
			artifactShopId = artifactShopId,
			normalPrice = normalPrice,
			specialPrice = specialPrice,
			onBuyFinished = onBuyFinished
		});
	}

	/// <summary>
	/// Opens the store only after a successful load; a failed request does nothing further.
	/// </summary>
	public void ShowArtifactSaleStore() {
		this.RequestServerData((bool ret, object data) => {
			if (ret) {
				UIManager.inst.OpenDlg("Artifact/ArtifactSaleStoreDlg", null, true, true, true);
			}
		});
	}

	/// <summary>
	/// Works like the overload above, but the caller's callback then runs as well, on failure too.
	/// </summary>
	public void ShowArtifactSaleStore(Action<bool, object> callback) {
		this.RequestServerData((bool ret, object data) => {
			if (ret) {
				UIManager.inst.OpenDlg("Artifact/ArtifactSaleStoreDlg", null, true, true, true);
			}
			if (callback != null) {
				callback(ret, data);
			}
		});
	}

	public void ShowArtifactBuyInventory(Action<bool, object> callback = null) {
		this.RequestServerData((bool ret, object data) => {
			if (ret) {
				Utils.ShowArtifactBuyInventory();
			}
			if (callback != null) {
				callback(ret, data);
			}
		});
	}
	#endregion

	#region Private
	/// <summary>
	/// The list is cleared before anything is checked, so a response without an "artifact_sale"
	/// table leaves it empty. Every value in that table adds one entry; a value that is not a
	/// Hashtable still adds one, left at default values. Hashtable enumeration order is not
	/// defined, so the list order may differ from the server's.
	/// </summary>
	private void Decode(Hashtable data) {
		this._artifactSpecialSaleDataList.Clear();
		if (data != null && data.ContainsKey("artifact_sale")) {
			Hashtable saleData = data["artifact_sale"] as Hashtable;
			if (saleData != null) {
				IEnumerator valueEnumerator = saleData.Values.GetEnumerator();
				while (valueEnumerator.MoveNext()) {
					Hashtable configData = valueEnumerator.Current as Hashtable;
					ArtifactSpecialSaleData specialData = new ArtifactSpecialSaleData();
					if (configData != null) {
						specialData.Decode(configData);
					}
					this._artifactSpecialSaleDataList.Add(specialData);
				}
			}
		}
	}
	#endregion
}
