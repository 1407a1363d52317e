/*
 * Holds the start time, end time and URL of a link-out activity in a lazily created singleton;
 * InitLinkSkipData parses them from a server Hashtable and the HUD reads them each second.
 */
using System.Collections;
using DB;

public class HeroLYLinkPayload
{
	private static HeroLYLinkPayload _instance;
	public static HeroLYLinkPayload Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new HeroLYLinkPayload();
			}
			return _instance;
		}
	}
	
	private long _linkSkipActivityStartTime;
	public long LinkSkipActivityStartTime
	{
		get{ return _linkSkipActivityStartTime; }
		set{ _linkSkipActivityStartTime = value; }
	}
	
	private long _linkSkipActivityEndTime;
	public long LinkSkipActivityEndTime
	{
		get{ return _linkSkipActivityEndTime; }
		set{ _linkSkipActivityEndTime = value; }
	}
	
	private string _linkSkipActivityUrl;
	public string LinkSkipActivityUrl
	{
		get{ return _linkSkipActivityUrl; }
		set{ _linkSkipActivityUrl = value; }
	}
	
	public bool IsLinkSkipAvailable
	{
		get
		{
			// Half-open window against server time, from start inclusive to end exclusive. After a
			// reset both bounds are 0, and no timestamp is both >= 0 and < 0, so the activity
			// reports unavailable.
			return NetServerTime.inst.ServerTimestamp >= _linkSkipActivityStartTime 
				&& NetServerTime.inst.ServerTimestamp < _linkSkipActivityEndTime;
		}
	}
	
	public void InitLinkSkipData(Hashtable data)
	{
		// Walks data, then func_switch, then channel_act_data; if any level is missing, null or
		// not a Hashtable, control falls through to the reset below, which clears values left by
		// an earlier call.
		if(data != null && data.ContainsKey("func_switch") && data["func_switch"] != null)
		{
			Hashtable func_switch = data["func_switch"] as Hashtable;
			if(func_switch != null && func_switch.ContainsKey("channel_act_data")  && func_switch["channel_act_data"] != null)
			{
				Hashtable channel_act_data = func_switch["channel_act_data"] as Hashtable;
				if(channel_act_data != null)
				{
					long start_time = 0;
					long end_time = 0;
					string url = string.Empty;
					DatabaseTools.UpdateData(channel_act_data, "start_time", ref start_time);
					DatabaseTools.UpdateData(channel_act_data, "end_time", ref end_time);
					DatabaseTools.UpdateData(channel_act_data, "url", ref url);
					
					_linkSkipActivityStartTime = start_time;
					_linkSkipActivityEndTime = end_time;
					_linkSkipActivityUrl = url;
					// Returning here skips the reset, so parsed values are kept.
					return;
				}
			}
		}
		_linkSkipActivityStartTime = 0;
		_linkSkipActivityEndTime = 0;
		_linkSkipActivityUrl = string.Empty;
	}
}
