using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The festivals running or announced: one entry per festival the server lists, each with the
/// festival's config id (activityId, the internal id in the festival table) and its schedule.
/// </summary>
public partial class ActivityManager
{
	public class FestivalActivityData
	{
		public long activityId;
		public long startTime;
		public long endTime;

		public void Decode(Hashtable data)
		{
			DatabaseTools.UpdateData(data, "activity_id", ref activityId);
			DatabaseTools.UpdateData(data, "start_time", ref startTime);
			DatabaseTools.UpdateData(data, "end_time", ref endTime);
		}
	}

	public List<FestivalActivityData> festivals = new List<FestivalActivityData>();

	/// <summary>
	/// Asks the server for the festival list (action named like the time-limit one) and replaces
	/// festivals with it; the hub is told through OnActivtyRefresh.
	/// </summary>
	public void LoadFestivalActivityData()
	{
		RequestManager.inst.SendLoader("activity:getFestivalActivityState", null, delegate (bool ret, object data)
		{
			if (!ret)
				return;
			Hashtable result = data as Hashtable;
			ArrayList rows = result != null ? result["festivals"] as ArrayList : data as ArrayList;
			List<FestivalActivityData> list = new List<FestivalActivityData>();
			if (rows != null)
			{
				for (int i = 0; i < rows.Count; i++)
				{
					Hashtable row = rows[i] as Hashtable;
					if (row == null)
						continue;
					FestivalActivityData festival = new FestivalActivityData();
					festival.Decode(row);
					list.Add(festival);
				}
			}
			festivals = list;
			RaiseActivityRefresh();
		}, true, false);
	}
}
