/*
 * One grade tab of the wheel's reward selection. The pool lists the grade's rewards (one wheel
 * main row each); clicking one puts it into the booth until the booth holds the grade's count,
 * clicking a booth item takes it out again. A full booth tells the screen (OnBoothFullHandler),
 * which moves on to another tab. SelectedItems are the main row ids in the booth, in pick order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardSelectionRender : MonoBehaviour
{
	public UILabel[] tabTitles;
	public UIGrid poolGrid;
	public UIGrid boothGrid;
	public Icon itemTemplate;

	public event Action<RewardSelectionRender> OnBoothFullHandler;

	private List<MainRewardMap> _mainRewards = new List<MainRewardMap>();
	private List<long> _selectedItems = new List<long>();
	private List<GameObject> _icons = new List<GameObject>();
	private int _maxCount;

	/// <summary>
	/// The grade (1 to 3) the tab stands for.
	/// </summary>
	public int Grade { get; set; }

	/// <summary>
	/// The tab's place in the screen's tab bar: grade 1 is the first tab.
	/// </summary>
	public int Index
	{
		get { return Grade - 1; }
	}

	public List<long> SelectedItems
	{
		get { return _selectedItems; }
	}

	public bool isBoothPanelFull()
	{
		return _maxCount > 0 && _selectedItems.Count >= _maxCount;
	}

	/// <summary>
	/// Shows the grade's pool with an empty booth (or the booth as picked so far in this tab).
	/// </summary>
	public void Show(List<Reward> rewards, List<MainRewardMap> mainRewards, int maxCount, int grade)
	{
		_mainRewards = mainRewards ?? new List<MainRewardMap>();
		_maxCount = maxCount;
		Grade = grade;
		gameObject.SetActive(true);
		Redraw();
	}

	/// <summary>
	/// Shows the grade's pool with the booth holding the saved picks that belong to this grade.
	/// </summary>
	public void Show(List<long> haveSelected, List<Reward> rewards, List<MainRewardMap> mainRewards, int maxCount, int grade)
	{
		_mainRewards = mainRewards ?? new List<MainRewardMap>();
		_selectedItems.Clear();
		for (int i = 0; i < haveSelected.Count; i++)
		{
			if (FindMain(haveSelected[i]) != null && _selectedItems.Count < maxCount)
				_selectedItems.Add(haveSelected[i]);
		}
		Show(rewards, mainRewards, maxCount, grade);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Frees the icons and forgets the picks.
	/// </summary>
	public void Release()
	{
		ClearIcons();
		_selectedItems.Clear();
		_mainRewards = new List<MainRewardMap>();
	}

	/// <summary>
	/// The tab reads "grade count/max" (e.g. "2 3/5").
	/// </summary>
	public void RefreshTabTitles(int grade, int count, int max)
	{
		for (int i = 0; i < tabTitles.Length; i++)
			tabTitles[i].text = string.Format("{0} {1}/{2}", grade, count, max);
	}

	private MainRewardMap FindMain(long mainId)
	{
		return _mainRewards.Find(x => x.mainId == mainId);
	}

	private void Redraw()
	{
		ClearIcons();
		for (int i = 0; i < _mainRewards.Count; i++)
		{
			if (!_selectedItems.Contains(_mainRewards[i].mainId))
				AddIcon(poolGrid, _mainRewards[i], OnPoolItemClick);
		}
		for (int i = 0; i < _selectedItems.Count; i++)
			AddIcon(boothGrid, FindMain(_selectedItems[i]), OnBoothItemClick);
		poolGrid.Reposition();
		boothGrid.Reposition();
		RefreshTabTitles(Grade, _selectedItems.Count, _maxCount);
	}

	private void AddIcon(UIGrid grid, MainRewardMap main, Icon.OnIconEventDelegate onClick)
	{
		Reward.RewardsValuePair reward = main.rewards != null ? main.rewards.GetRewardsFirst() : null;
		ItemStaticInfo item = reward != null ? ConfigManager.inst.DB_Items.GetItem(reward.internalID) : null;
		GameObject go = NGUITools.AddChild(grid.gameObject, itemTemplate.gameObject);
		go.SetActive(true);
		Icon icon = go.GetComponent<Icon>();
		IconData iconData = new IconData(item != null ? item.ImagePath : null, new string[2] { item != null ? item.LocName : string.Empty, reward != null ? "X" + reward.value : string.Empty });
		iconData.Data = main.mainId;
		icon.FeedData(iconData);
		icon.OnIconClickDelegate = onClick;
		_icons.Add(go);
	}

	private void ClearIcons()
	{
		for (int i = 0; i < _icons.Count; i++)
		{
			_icons[i].transform.parent = null;
			Destroy(_icons[i]);
		}
		_icons.Clear();
	}

	private void OnPoolItemClick(Icon icon)
	{
		if (isBoothPanelFull())
			return;
		_selectedItems.Add((long)(icon.data as IconData).Data);
		Redraw();
		if (isBoothPanelFull() && OnBoothFullHandler != null)
			OnBoothFullHandler(this);
	}

	private void OnBoothItemClick(Icon icon)
	{
		_selectedItems.Remove((long)(icon.data as IconData).Data);
		Redraw();
	}
}
