/*
 * Fills a table with three sale slots. UpdateUI releases the previous renderers, then takes one
 * pooled item for each slot number from 1 to 3 and binds it to the record whose Slot matches, or
 * to null, which shows an empty slot. _itemDict, keyed by slot, lets ClearData unsubscribe each
 * renderer before its object returns to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArtifactSpecialSaleView : MonoBehaviour
{
	private const int ARTIFACT_SPECIAL_SALE_COUNT = 3;
	public UIScrollView scrollView;
	public UITable table;
	public GameObject itemPrefab;
	public GameObject itemRoot;

	private Dictionary<int, ArtifactSpecialSaleItemRenderer> _itemDict = new Dictionary<int, ArtifactSpecialSaleItemRenderer>();
	GameObjectPool _itemPool = new GameObjectPool();

	public void UpdateUI()
	{
		Initialize();
		// This must come before the loop, or _itemDict.Add throws on a duplicate slot key and old
		// renderers stay subscribed.
		ClearData();

		List<ArtifactSpecialSaleData> dataList = ArtifactSalePayload.Instance.GetArtifactSpecialSaleDataList();
		for (int slot = 1; slot <= ARTIFACT_SPECIAL_SALE_COUNT; slot++)
		{
			ArtifactSpecialSaleItemRenderer renderer = CreateItemRenderer(dataList == null ? null : dataList.Find(x => x.Slot == slot));
			_itemDict.Add(slot, renderer);
		}
		Reposition();
	}

	private void Initialize()
	{
		_itemPool.Initialize(itemPrefab, itemRoot);
	}

	public void ClearData()
	{
		foreach (KeyValuePair<int, ArtifactSpecialSaleItemRenderer> pair in _itemDict)
		{
			pair.Value.ClearData();
			GameObject obj = pair.Value.gameObject;
			obj.SetActive(false);
			_itemPool.Release(obj);
		}
		_itemDict.Clear();
		_itemPool.Clear();
	}

	private void Reposition()
	{
		table.repositionNow = true;
		table.Reposition();
		scrollView.ResetPosition();
		// Turning the scroll view object off and on again runs its disable and enable callbacks
		// after the reset.
		scrollView.gameObject.SetActive(false);
		scrollView.gameObject.SetActive(true);
	}

	private ArtifactSpecialSaleItemRenderer CreateItemRenderer(ArtifactSpecialSaleData saleData)
	{
		GameObject itemObj = _itemPool.AddChild(table.gameObject);
		itemObj.SetActive(true);
		ArtifactSpecialSaleItemRenderer renderer = itemObj.GetComponent<ArtifactSpecialSaleItemRenderer>();
		renderer.SetData(saleData);
		return renderer;
	}
}
