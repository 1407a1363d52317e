/*
 * Holds the display data for one boost or buff entry: icon, name, description and a free-form
 * payload, plus a category and a type that choose its localized title and its cooldown source. The
 * virtual members return neutral defaults (no time left, not running, zero progress, clicks
 * accepted) for subclasses to override.
 */
using System;

public class BuffUIData : IBuffUIData
{
	public BoostCategory _category = BoostCategory.none;

	private BoostType _type = BoostType.none;

	public string Icon
	{
		get;
		set;
	}

	public string Name
	{
		get;
		set;
	}

	public string IconPath
	{
		get;
		set;
	}

	public string Desc
	{
		get;
		set;
	}

	public object Data
	{
		get;
		set;
	}

	/// <summary>
	/// The alert type has its own key; every other type looks up its enum name followed by
	/// "_description".
	/// </summary>
	public virtual string Title
	{
		get
		{
			if (this.Type == BoostType.alert)
			{
				return Utils.XLAT("boost_type_alert");
			}
			return Utils.XLAT(this.Type.ToString() + "_description");
		}
	}

	public BoostCategory Category
	{
		get
		{
			return this._category;
		}
		set
		{
			this._category = value;
		}
	}

	public BoostType Type
	{
		get
		{
			return this._type;
		}
		set
		{
			this._type = value;
		}
	}

	public virtual bool ListenerClick()
	{
		return true;
	}

	public virtual string GetRemainDesc()
	{
		return Utils.FormatTime(this.RemainTime(), true, false, true);
	}

	public virtual void OnMenuItemClick()
	{
	}

	public virtual void Refresh()
	{
	}

	public virtual long RemainTime()
	{
		return 0L;
	}

	public virtual bool IsRunning()
	{
		return false;
	}

	public virtual float GetProgressValue()
	{
		return 0f;
	}

	/// <summary>
	/// Only the peace-shield and alert types read a cooldown, from the player's city data; every
	/// other type reports zero.
	/// </summary>
	public virtual long GetLeftCdTime()
	{
		long leftCdTime = 0L;
		switch (this.Type)
		{
		case BoostType.peaceshield:
			leftCdTime = PlayerData.inst.playerCityData.LeftPeaceShieldCdTime;
			break;

		case BoostType.alert:
			leftCdTime = PlayerData.inst.playerCityData.LeftPeaceShieldAlertCdTime;
			break;
		}
		return leftCdTime;
	}
}
