using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// Speeds up a running job with the player's speed-up items of speedupType, one row each held
/// kind. jobId -1 means the time is not a job's (the dragon knight dungeon cooldown); the server
/// then picks it from the type.
/// </summary>
public class SpeedUpPopUp : Popup
{
	public class Parameter : PopupParameter
	{
		public long jobId;
		public ItemBag.ItemType speedupType;
		public TimerType timerType;
		public bool canUseSpeedupArtifact = true;
		public bool canUseCommonSpeedup = true;
	}

	[SerializeField]
	private UILabel _labelLeftTime;
	public ChoiceRows items;

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		UpdateLeftTime();
		UpdateItems();
	}

	private void UpdateItems()
	{
		List<ItemStaticInfo> held = ConfigManager.inst.DB_Items.GetItemListByType(_parameter.speedupType).FindAll(item => ItemBag.Instance.GetItemCount(item.internalId) > 0);
		items.Fill(held, item => item.ID, item => item.LocName + " x" + ItemBag.Instance.GetItemCount(item.internalId), item => OnUseItemClicked(item.internalId));
	}

	private void Update()
	{
		if (_parameter != null)
		{
			UpdateLeftTime();
		}
	}

	private void UpdateLeftTime()
	{
		JobHandle job = JobManager.Instance.GetUnfinishedJob(_parameter.jobId);
		_labelLeftTime.text = job == null ? string.Empty : Utils.FormatTime(job.LeftTime(), true);
	}

	/// <summary>
	/// Uses one of the item on the job; items of another type than the popup was opened for are
	/// refused.
	/// </summary>
	public void OnUseItemClicked(long itemInternalId)
	{
		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(itemInternalId);
		if (item == null || item.Type != _parameter.speedupType)
		{
			return;
		}
		Hashtable extra = new Hashtable();
		extra["job_id"] = _parameter.jobId;
		ItemBag.Instance.UseItem(itemInternalId, 1, extra, delegate(bool ret, object data)
		{
			if (ret && JobManager.Instance.GetUnfinishedJob(_parameter.jobId) == null)
			{
				OnCloseClicked();
			}
			else if (ret)
			{
				UpdateItems();
			}
		});
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
