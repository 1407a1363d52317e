using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;
using UI;

/// <summary>
/// Base of the mail report popups: a popup with a header picture, a title and a time label that
/// each report fills, and a way to the place the report is about.
/// </summary>
public class BaseReportPopup : Popup
{
	/// <summary>The report's raw table as the mail carried it.</summary>
	public class Parameter : PopupParameter
	{
		public Hashtable hashtable;
		public AbstractMailEntry mail;
	}

	protected Parameter param;

	public UITexture headerTexture;
	public UILabel title;
	public UILabel time;
	public GameObject btnCollectionBase;

	/// <summary>The mail the report shows.</summary>
	protected AbstractMailEntry maildata
	{
		get { return param.mail; }
	}

	/// <summary>The server time the mail was sent.</summary>
	protected long mailtime
	{
		get { return param.mail.time; }
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		param = orgParam as Parameter;
	}

	/// <summary>
	/// Closes the screens and shows the world map at kingdom k, x, y, switching from the city to
	/// the map first when needed.
	/// </summary>
	protected void GoToTargetPlace(int k, int x, int y)
	{
		Coordinate location = new Coordinate(k, x, y);
		UIManager.inst.CloseDlg();
		UIManager.inst.CloseAllPopup();
		if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
		{
			CitadelSystem.inst.OnLoadWorldMap(() => {
				PVPSystem.Instance.Map.GotoLocation(location, false);
				UIManager.inst.tileCamera.StartAutoZoom();
			});
		}
		else
		{
			PVPSystem.Instance.Map.GotoLocation(location, false);
		}
	}

	/// <summary>One icon per item, resource and gold of the mail's attachment, with its amount.</summary>
	protected IconListComponentData AnalyzeCollectedRewards()
	{
		List<IconData> icons = new List<IconData>();
		Hashtable attachment = param.mail.data["attachment"] as Hashtable;
		if (attachment != null)
		{
			Hashtable items = attachment["item"] as Hashtable;
			if (items != null)
			{
				foreach (DictionaryEntry e in items)
				{
					long itemId = 0;
					long amount = 0;
					DatabaseTools.UpdateData(e.Key.ToString(), ref itemId);
					DatabaseTools.UpdateData(e.Value, ref amount);
					ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
					if (info == null)
						continue;
					IconData icon = new IconData(info.ImagePath, Utils.XLAT(info.Loc_Name_Id), Utils.FormatShortThousands(amount));
					icon.Data = itemId;
					icons.Add(icon);
				}
			}
			Hashtable resources = attachment["resource"] as Hashtable;
			if (resources != null)
			{
				foreach (DictionaryEntry e in resources)
				{
					long amount = 0;
					DatabaseTools.UpdateData(e.Value, ref amount);
					string name = e.Key.ToString();
					icons.Add(new IconData("Texture/BuildingConstruction/" + name + "_icon", Utils.XLAT(name), Utils.FormatShortThousands(amount)));
				}
			}
			if (attachment.ContainsKey("gold"))
			{
				long gold = 0;
				DatabaseTools.UpdateData(attachment, "gold", ref gold);
				icons.Add(new IconData("Texture/BuildingConstruction/gold_coin", Utils.XLAT("gold"), Utils.FormatShortThousands(gold)));
			}
		}
		return new IconListComponentData(icons);
	}

	/// <summary>Plays the collection animation of the attachment's items and resources.</summary>
	protected void CollectRewardsBase()
	{
		Hashtable attachment = param.mail.data["attachment"] as Hashtable;
		if (attachment == null)
			return;
		RewardsCollectionAnimator.Instance.Clear();
		Hashtable items = attachment["item"] as Hashtable;
		if (items != null)
		{
			foreach (DictionaryEntry e in items)
			{
				long itemId = 0;
				long amount = 0;
				DatabaseTools.UpdateData(e.Key.ToString(), ref itemId);
				DatabaseTools.UpdateData(e.Value, ref amount);
				ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
				if (info == null)
					continue;
				RewardsCollectionAnimator.Instance.items.Add(RewardsCollectionAnimator.Instance.GetIRID(info.ImagePath, amount));
			}
		}
		Hashtable resources = attachment["resource"] as Hashtable;
		if (resources != null)
		{
			foreach (DictionaryEntry e in resources)
			{
				int amount = 0;
				DatabaseTools.UpdateData(e.Value, ref amount);
				RewardsCollectionAnimator.Instance.Ress.Add(RewardsCollectionAnimator.Instance.GetRRID(new KeyValuePair<string, int>(e.Key.ToString(), amount)));
			}
		}
		RewardsCollectionAnimator.Instance.CollectItems(false);
		RewardsCollectionAnimator.Instance.CollectResource(false);
	}
}
