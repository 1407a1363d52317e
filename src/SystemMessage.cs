using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// A system mail: an AbstractMailEntry with the rewards of its attachment, an optional link (and
/// whether it was clicked) and, for update mails, the version the update brings.
/// </summary>
public class SystemMessage : AbstractMailEntry
{
	public class ItemReward
	{
		public long internalID;
		public long amount;
	}

	public class ResourceReward
	{
		public string resourceName;
		public long amount;
	}

	public class GoldReward
	{
		public long amount;
	}

	public class Reward
	{
		public List<ItemReward> items;
		public List<ResourceReward> resources;
		public GoldReward goldReward;
	}

	public Reward reward;
	public string link;
	public int linkClicked;
	public System.Version targetVersion;

	public override void ApplyData(Hashtable source)
	{
		base.ApplyData(source);
		if (source == null)
			return;
		if (HtBody != null)
		{
			DatabaseTools.UpdateData(HtBody, "link", ref link);
			string version = null;
			if (DatabaseTools.UpdateData(HtBody, "version", ref version))
				targetVersion = new System.Version(version);
		}
		DatabaseTools.UpdateData(source, "link_clicked", ref linkClicked);
		reward = ParseReward(source["attachment"] as Hashtable);
	}

	/// <summary>The client's own version, to compare with targetVersion.</summary>
	public System.Version GetCurrentVersion()
	{
		return new System.Version(UnityEngine.Application.version);
	}

	/// <summary>Items, resources and gold of an attachment; null when there is no attachment.</summary>
	private static Reward ParseReward(Hashtable attachment)
	{
		if (attachment == null)
			return null;
		Reward ret = new Reward();
		Hashtable items = attachment["item"] as Hashtable;
		if (items != null)
		{
			ret.items = new List<ItemReward>();
			foreach (DictionaryEntry e in items)
			{
				ItemReward item = new ItemReward();
				DatabaseTools.UpdateData(e.Key.ToString(), ref item.internalID);
				DatabaseTools.UpdateData(e.Value, ref item.amount);
				ret.items.Add(item);
			}
		}
		Hashtable resources = attachment["resource"] as Hashtable;
		if (resources != null)
		{
			ret.resources = new List<ResourceReward>();
			foreach (DictionaryEntry e in resources)
			{
				ResourceReward res = new ResourceReward();
				res.resourceName = e.Key.ToString();
				DatabaseTools.UpdateData(e.Value, ref res.amount);
				ret.resources.Add(res);
			}
		}
		if (attachment.ContainsKey("gold"))
		{
			ret.goldReward = new GoldReward();
			DatabaseTools.UpdateData(attachment, "gold", ref ret.goldReward.amount);
		}
		return ret;
	}
}
