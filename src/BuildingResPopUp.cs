/*
 * Shows a popup listing the items and resources still missing for an action, along with the gold
 * needed to cover them. OnShow copies the parameters, lays out the resource entries centred on the
 * ResGroup template, and subscribes Refresh to a once-per-second tick. Refresh recalculates the
 * missing amounts from requireRes and rebuilds the entries only when they have changed.
 * RefreshGold recomputes the cost and turns it red when the player lacks the currency. Entries
 * come from a GameObjectPool and are tracked in the gos queue. OnHide releases textures, returns
 * entries to the pool and unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class BuildingResPopUp : Popup
{
	public class Parameter : PopupParameter
	{
		public Dictionary<string, long> lackItem;

		public Dictionary<string, long> lackRes;

		public Hashtable requireRes;

		public string action;

		public long gold;

		public string content;

		public string title;

		public EventDelegate ed;

		public Action<long> buyResourCallBack;
	}

	public GameObject ResGroup;

	public GameObject ItemGroup;

	public UILabel needGold;

	public UILabel actionType;

	public UILabel title;

	public UILabel content;

	public Hashtable requireRes;

	public Color normarlColor;

	public EventDelegate ed;

	private long gold;

	private Action<long> buyResourCallBack;

	public Dictionary<string, long> mlackItem;

	public Dictionary<string, long> mlackRes;

	public float gapX;

	/// <summary>
	/// Holds the entries currently shown. GetItem reuses these before taking new ones from the
	/// pool.
	/// </summary>
	private Queue<GameObject> gos = new Queue<GameObject>(4);

	private GameObjectPool resPool = new GameObjectPool();

	private Dictionary<string, Texture2D> ImagePools = new Dictionary<string, Texture2D>();

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
		buyResourCallBack = null;
		ed = null;
	}

	public void OnActionBtnPressed()
	{
		if (buyResourCallBack != null)
		{
			buyResourCallBack(gold);
		}
		UIManager.inst.CloseTopPopup();
	}

	private void Init()
	{
		if (mlackItem.Count > 0)
		{
			ItemGroup.SetActive(true);
			Dictionary<string, long>.Enumerator itemEnumerator = mlackItem.GetEnumerator();
			while (itemEnumerator.MoveNext())
			{
				UILabel itemCountLabel = ItemGroup.GetComponentInChildren<UILabel>();
				itemCountLabel.text = itemEnumerator.Current.Value.ToString();
				UITexture itemIcon = ItemGroup.GetComponentInChildren<UITexture>();
				BuilderFactory.Instance.HandyBuild(itemIcon, itemEnumerator.Current.Key);
			}
		}
		// With no missing resources, both groups are hidden and Init returns without touching gos.
		if (mlackRes.Count <= 0)
		{
			ItemGroup.SetActive(false);
			ResGroup.SetActive(false);
			return;
		}
		// Slots are centred on the template's x and spaced gapX apart. With 4 entries, gapX 100
		// and x 0, the inner pair sits at -50 and +50 and the outer pair at -150 and +150. With 3
		// entries, the middle one sits at 0 and the others at -100 and +100.
		int count = mlackRes.Count;
		List<Vector3> slotPositions = new List<Vector3>(count);
		for (int i = 0; i < count; i++)
		{
			slotPositions.Add(Vector3.zero);
		}
		Vector3 localPosition = ResGroup.transform.localPosition;
		if (count % 2 == 0)
		{
			for (int leftIndex = count / 2 - 1; leftIndex >= 0; leftIndex--)
			{
				if (count / 2 - 1 == leftIndex)
				{
					slotPositions[leftIndex] = new Vector3(localPosition.x - gapX / 2f, localPosition.y, localPosition.z);
					slotPositions[count - 1 - leftIndex] = new Vector3(localPosition.x + gapX / 2f, localPosition.y, localPosition.z);
				}
				else
				{
					Vector3 innerLeft = slotPositions[leftIndex + 1];
					// Index count-1-leftIndex-1 is the right-hand neighbour one step closer to the
					// centre. Each pair is built outward from the pair already placed.
					Vector3 innerRight = slotPositions[count - 1 - leftIndex - 1];
					slotPositions[leftIndex] = new Vector3(innerLeft.x - gapX, innerLeft.y, innerLeft.z);
					slotPositions[count - 1 - leftIndex] = new Vector3(innerRight.x + gapX, innerRight.y, innerRight.z);
				}
			}
		}
		else
		{
			slotPositions[count / 2] = localPosition;
			for (int leftIndex = count / 2 - 1; leftIndex >= 0; leftIndex--)
			{
				Vector3 innerLeft = slotPositions[leftIndex + 1];
				Vector3 innerRight = slotPositions[count - 1 - leftIndex - 1];
				slotPositions[leftIndex] = new Vector3(innerLeft.x - gapX, innerLeft.y, innerLeft.z);
				slotPositions[count - 1 - leftIndex] = new Vector3(innerRight.x + gapX, innerRight.y, innerRight.z);
			}
		}
		// placedCount counts the entries placed so far and picks each one's slot from slotPositions.
		int placedCount = 0;
		Queue<GameObject> shownItems = new Queue<GameObject>();
		Dictionary<string, long>.Enumerator resEnumerator = mlackRes.GetEnumerator();
		while (resEnumerator.MoveNext())
		{
			string amountText = resEnumerator.Current.Value.ToString();
			if (string.IsNullOrEmpty(amountText))
			{
				continue;
			}
			GameObject item = GetItem();
			if (!item.activeSelf)
			{
				NGUITools.SetActive(item, true);
			}
			item.transform.localPosition = slotPositions[placedCount];
			UILabel amountLabel = item.GetComponentInChildren<UILabel>();
			// The amount is parsed back to a long so it can be shortened for display, for example
			// as thousands.
			long.TryParse(amountText, out long amount);
			amountLabel.text = Utils.FormatShortThousands(amount);
			UITexture resIcon = item.GetComponentInChildren<UITexture>();
			BuilderFactory.Instance.HandyBuild(resIcon, resEnumerator.Current.Key);
			shownItems.Enqueue(item);
			placedCount++;
		}
		// GetItem dequeues from gos, so anything still left in it was not reused this time and
		// goes back to the pool.
		foreach (GameObject go in gos)
		{
			if (!shownItems.Contains(go))
			{
				resPool.Release(go);
			}
		}
		gos = shownItems;
		// ResGroup serves as the pool's template and is hidden, so only its copies show.
		ItemGroup.SetActive(false);
		ResGroup.SetActive(false);
	}

	private GameObject GetItem()
	{
		if (gos.Count > 0)
		{
			return gos.Dequeue();
		}
		return resPool.AddChild(ResGroup.transform.parent.gameObject);
	}

	public override void OnOpen(UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		// The pool is set up when the popup opens, which is before the first OnShow calls GetItem.
		resPool.Initialize(ResGroup, base.gameObject);
	}

	public override void OnShow(UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter parameter = orgParam as Parameter;
		mlackItem = parameter.lackItem;
		mlackRes = parameter.lackRes;
		actionType.text = parameter.action;
		needGold.text = parameter.gold.ToString();
		// The cost turns red when it exceeds the player's currency.
		if (parameter.gold > PlayerData.inst.hostPlayer.Currency)
		{
			needGold.color = Color.red;
		}
		else
		{
			needGold.color = normarlColor;
		}
		requireRes = parameter.requireRes;
		ed = parameter.ed;
		gold = parameter.gold;
		buyResourCallBack = parameter.buyResourCallBack;
		title.text = parameter.title;
		content.text = parameter.content;
		Init();
		Refresh(0);
		AddEventhandler();
	}

	public override void OnHide(UIParameter orgParam)
	{
		ReleaseTexture();
		// Re-enables the groups that Init hid, so the next show starts from the template's
		// original state.
		ItemGroup.SetActive(true);
		ResGroup.SetActive(true);
		Clear();
		RemoveEventhandler();
		ImagePools.Clear();
		resPool.Clear();
	}

	private void ReleaseTexture()
	{
		UITexture[] itemTextures = ItemGroup.GetComponentsInChildren<UITexture>();
		foreach (UITexture texture in itemTextures)
		{
			BuilderFactory.Instance.Release(texture);
		}
		foreach (GameObject go in gos)
		{
			UITexture resIcon = go.GetComponentInChildren<UITexture>();
			BuilderFactory.Instance.Release(resIcon);
		}
	}

	private void Clear()
	{
		foreach (GameObject go in gos)
		{
			resPool.Release(go);
		}
		gos.Clear();
	}

	private void OnResourcesUpdated(long food, long wood, long silver, long ore, long gold)
	{
		// Recomputes the missing amounts and reruns Init without Clear, so the entries already
		// shown are reused.
		Dictionary<string, long> lackResources = ItemBag.CalculateLackResources(requireRes);
		Dictionary<string, long> lackItems = ItemBag.CalculateLackItems(requireRes);
		mlackItem = lackItems;
		mlackRes = lackResources;
		Init();
		RefreshGold();
	}

	private void RefreshGold()
	{
		if (requireRes != null && requireRes.Count > 0)
		{
			// The gold figure is recalculated from requireRes, so it follows the player's current
			// resources.
			int cost = ItemBag.CalculateCost(requireRes);
			gold = cost;
			needGold.text = cost.ToString();
			if (cost > PlayerData.inst.hostPlayer.Currency)
			{
				needGold.color = Color.red;
			}
			else
			{
				needGold.color = normarlColor;
			}
		}
	}

	private void OnCityDataChange(DB.CityMapData obj)
	{
		Dictionary<string, long> lackResources = ItemBag.CalculateLackResources(requireRes);
		Dictionary<string, long> lackItems = ItemBag.CalculateLackItems(requireRes);
		mlackItem = lackItems;
		mlackRes = lackResources;
		// Clear sends every entry back to the pool first, so Init takes all of its entries from
		// the pool.
		Clear();
		Init();
		RefreshGold();
	}

	private void AddEventhandler()
	{
		Oscillator.Instance.secondEvent += Refresh;
	}

	/// <summary>
	/// Item shortages are merged into the resource shortages, and the key sets must not overlap or
	/// Add throws. The popup rebuilds only when the count, a key or an amount differs from
	/// mlackRes. For example, wood going from 500 to 300 triggers a rebuild. After a rebuild,
	/// mlackRes also holds the items.
	/// </summary>
	private void Refresh(int time)
	{
		Dictionary<string, long> lackResources = ItemBag.CalculateLackResources(requireRes);
		Dictionary<string, long> lackItems = ItemBag.CalculateLackItems(requireRes);
		foreach (string key in lackItems.Keys)
		{
			lackResources.Add(key, lackItems[key]);
		}
		bool changed = lackResources.Count != mlackRes.Count;
		foreach (string key in lackResources.Keys)
		{
			if (!mlackRes.ContainsKey(key))
			{
				changed = true;
				break;
			}
			long amount = lackResources[key];
			if (mlackRes[key] != amount)
			{
				changed = true;
				break;
			}
		}
		if (changed)
		{
			mlackRes = lackResources;
			Clear();
			Init();
		}
		RefreshGold();
	}

	private void RemoveEventhandler()
	{
		// Unsubscribes only while the Oscillator reports that it is available.
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= Refresh;
		}
	}
}
