using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the rewards the player has just collected: each entry of a list becomes an icon with its
/// count that flies over the UI for flyTime seconds. The lists are kept after playing, so callers
/// Clear them before filling them again.
/// </summary>
public class RewardsCollectionAnimator : MonoBehaviour
{
	private static RewardsCollectionAnimator _instance;

	public static RewardsCollectionAnimator Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("RewardsCollectionAnimator");
				go.transform.SetParent(UI.UIManager.inst.ui2DOverlayCamera.transform, false);
				_instance = go.AddComponent<RewardsCollectionAnimator>();
			}
			return _instance;
		}
	}

	public float flyTime = 1f;

	/// <summary>Items by image, flying to the item bag.</summary>
	public List<ItemRewardInfo.Data> items = new List<ItemRewardInfo.Data>();
	/// <summary>Resources, flying to the resource bar.</summary>
	public List<ResRewardsInfo.Data> Ress = new List<ResRewardsInfo.Data>();
	/// <summary>Items by id, flying to the item bag.</summary>
	public List<Item2RewardInfo.Data> items2 = new List<Item2RewardInfo.Data>();
	/// <summary>Items by image, flying to the resources in the top-left corner.</summary>
	public List<Item2RewardInfo.Data> itemsTL = new List<Item2RewardInfo.Data>();
	public List<RewardScoreInfo.Data> scores = new List<RewardScoreInfo.Data>();

	public void Clear()
	{
		items.Clear();
		Ress.Clear();
		items2.Clear();
		itemsTL.Clear();
		scores.Clear();
	}

	/// <summary>skipAnimation shows nothing; the rewards themselves are already given.</summary>
	public void CollectItems2(bool skipAnimation)
	{
		if (skipAnimation)
		{
			return;
		}
		foreach (Item2RewardInfo.Data data in items2)
		{
			Fly(ConfigManager.inst.DB_Items.GetItem(data.itemid).ImagePath, data.count);
		}
	}

	public void CollectItems(bool skipAnimation = false)
	{
		if (skipAnimation)
		{
			return;
		}
		foreach (ItemRewardInfo.Data data in items)
		{
			Fly(data.icon, data.count);
		}
	}

	public void CollectResource(bool skipAnimation = false)
	{
		if (skipAnimation)
		{
			return;
		}
		foreach (ResRewardsInfo.Data data in Ress)
		{
			Fly(ResourceIconPath(data.rt), data.count);
		}
	}

	/// <summary>An item entry showing the image with the count.</summary>
	public ItemRewardInfo.Data GetIRID(string imagePath, long count)
	{
		ItemRewardInfo.Data data = new ItemRewardInfo.Data();
		data.icon = imagePath;
		data.count = count;
		return data;
	}

	/// <summary>A resource entry from a server pair such as ("food", 500).</summary>
	public ResRewardsInfo.Data GetRRID(KeyValuePair<string, int> resource)
	{
		ResRewardsInfo.Data data = new ResRewardsInfo.Data();
		data.rt = (ResRewardsInfo.ResType)Enum.Parse(typeof(ResRewardsInfo.ResType), resource.Key, true);
		data.count = resource.Value;
		return data;
	}

	private static string ResourceIconPath(ResRewardsInfo.ResType type)
	{
		if (type == ResRewardsInfo.ResType.Coin)
		{
			return "Texture/BuildingConstruction/icon_currency_premium";
		}
		return "Texture/BuildingConstruction/" + type.ToString().ToLowerInvariant() + "_icon";
	}

	public void CollectItemsTL(bool skipAnimation)
	{
		if (skipAnimation)
		{
			return;
		}
		foreach (Item2RewardInfo.Data data in itemsTL)
		{
			Fly(data.image, data.count);
		}
	}

	public void CollectScore(bool skipAnimation)
	{
		if (skipAnimation)
		{
			return;
		}
		foreach (RewardScoreInfo.Data data in scores)
		{
			Fly(data.framePath, data.score);
		}
	}

	private void Fly(string imagePath, long count)
	{
		GameObject icon = new GameObject("RewardIcon");
		icon.transform.SetParent(transform, false);
		BuilderFactory.Instance.HandyBuild(icon.AddComponent<UITexture>(), imagePath, null);
		GameObject countLabel = new GameObject("Count");
		countLabel.transform.SetParent(icon.transform, false);
		countLabel.AddComponent<UILabel>().text = "+" + count;
		Destroy(icon, flyTime);
	}
}
