/*
 * Pairs each of its seven events with a Publish_ method that builds any argument object and raises
 * the event only when at least one handler is attached, so publishing with no subscribers does
 * nothing.
 */
using System;
using System.Collections;

/// <summary>
/// The game's events: screens and data holders subscribe, and the code that learns of a change
/// publishes it.
/// </summary>
public class Events
{
	public enum PlayerStat
	{
		Currency
	}

	public class PlayerStatChangedArgs
	{
		/// <summary>
		/// Carries both values so a subscriber can work out the change itself, e.g. old 100 and new
		/// 250 give a gain of 150.
		/// </summary>
		public PlayerStatChangedArgs(PlayerStat stat, long oldValue, long newValue)
		{
			Stat = stat;
			OldValue = oldValue;
			NewValue = newValue;
		}

		/// <summary>
		/// The setters are private, so only the constructor fills these and a handler cannot alter
		/// what later handlers of the same event receive.
		/// </summary>
		public PlayerStat Stat { get; private set; }
		public long OldValue { get; private set; }
		public long NewValue { get; private set; }
	}

	public class PropertyValueChangedArgs
	{
		public PropertyValueChangedArgs(int owner, string propertyID)
		{
			Owner = owner;
			PropertyID = propertyID;
		}

		/// <summary>0 for every owner.</summary>
		public int Owner { get; private set; }
		public string PropertyID { get; private set; }
	}

	public event Action<string> OnCityRenamed;
	public event Action<PlayerStatChangedArgs> onPlayerStatChanged;
	public event Action<PropertyValueChangedArgs> onPropertyValueChanged;
	public event Action<Hashtable> OnUpdateMail;
	/// <summary>
	/// The bool is passed through unchanged from the caller of Publish_OnReceiveMail.
	/// </summary>
	public event Action<Hashtable, bool> OnReceiveMail;
	public event Action<Hashtable, bool> OnReceiveFavMail;
	public event Action<int> onPowerIncreased;

	public void Publish_OnCityRenamed(string name)
	{
		if (OnCityRenamed != null)
			OnCityRenamed(name);
	}

	public void Publish_onPlayerStatChanged(PlayerStat stat, long oldValue, long newValue)
	{
		if (onPlayerStatChanged != null)
			onPlayerStatChanged(new PlayerStatChangedArgs(stat, oldValue, newValue));
	}

	public void Publish_onPropertyValueChanged(int owner, string propertyID)
	{
		if (onPropertyValueChanged != null)
			onPropertyValueChanged(new PropertyValueChangedArgs(owner, propertyID));
	}

	public void Publish_OnUpdateMail(Hashtable mail)
	{
		if (OnUpdateMail != null)
			OnUpdateMail(mail);
	}

	public void Publish_OnReceiveMail(Hashtable mail, bool isNew)
	{
		if (OnReceiveMail != null)
			OnReceiveMail(mail, isNew);
	}

	public void Publish_OnReceiveFavMail(Hashtable mail, bool isNew)
	{
		if (OnReceiveFavMail != null)
			OnReceiveFavMail(mail, isNew);
	}

	public void Publish_onPowerIncreased(int power)
	{
		if (onPowerIncreased != null)
			onPowerIncreased(power);
	}
}
