using UI;
using UnityEngine;

/// <summary>
/// The festival's entrance panel inside the activity hub: the festival's picture, name,
/// description and time left, a button to the festival's own activity (its type in the festival
/// table) and one to the festival shop.
/// </summary>
public class ActivityFestivalShopEntrancePopup : MonoBehaviour
{
	public UITexture banner;
	public UILabel title;
	public UILabel desc;
	public UILabel timeLabel;

	private long _activityId;
	private ActivityManager.FestivalActivityData _festival;

	public void Show(long activityId)
	{
		_activityId = activityId;
		_festival = null;
		for (int i = 0; i < ActivityManager.Intance.festivals.Count; i++)
		{
			if (ActivityManager.Intance.festivals[i].activityId == activityId)
			{
				_festival = ActivityManager.Intance.festivals[i];
				break;
			}
		}
		gameObject.SetActive(true);
		FestivalActivesInfo info = ConfigManager.inst.DB_FestivalActives.GetData(activityId);
		if (info != null)
		{
			BuilderFactory.Instance.HandyBuild(banner, "Texture/Events/" + info.id);
			title.text = Utils.XLAT(info.id + "_name");
			desc.text = Utils.XLAT(info.id + "_description");
		}
		Oscillator.Instance.secondEvent -= OnSecond;
		Oscillator.Instance.secondEvent += OnSecond;
		RefreshTime();
	}

	public void Hide()
	{
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecond;
		}
		gameObject.SetActive(false);
	}

	private void OnSecond(int time)
	{
		RefreshTime();
	}

	/// <summary>
	/// Time to the end once started, to the start before; nothing once the festival is over.
	/// </summary>
	private void RefreshTime()
	{
		if (_festival == null)
		{
			timeLabel.text = string.Empty;
			return;
		}
		long now = NetServerTime.inst.ServerTimestamp;
		bool started = _festival.startTime <= now;
		long left = started ? _festival.endTime - now : _festival.startTime - now;
		if (left <= 0)
		{
			timeLabel.text = string.Empty;
			return;
		}
		timeLabel.text = Utils.XLAT(started ? "event_finishes_num" : "event_starts_num", "1", Utils.FormatTime(left, true, true, true));
	}

	/// <summary>
	/// Opens the festival's own activity screen.
	/// </summary>
	public void OnEnterClick()
	{
		FestivalActivesInfo info = ConfigManager.inst.DB_FestivalActives.GetData(_activityId);
		if (info != null && info.type == "kingdom_task")
		{
			UIManager.inst.OpenDlg("KingdomTask/KingdomTaskDlg", new KingdomTaskDlg.Parameter(), true, true, true);
		}
	}

	public void OnShopClick()
	{
		GetComponentInParent<ActivityMainDlg>().ShowFestvialShop(_activityId);
	}

	private void OnDisable()
	{
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecond;
		}
	}
}
