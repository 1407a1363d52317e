using System.Collections;
using DB;
using UI;

namespace Anniversary
{
	/// <summary>
	/// The anniversary's hall of champions, opened once the event has ended: the tournament's dates
	/// and its champions as the server lists them ("anniversary:getChampionList", named like the
	/// other anniversary calls), first place first, one label row each.
	/// </summary>
	public class AnniversaryOverDlg : Dialog
	{
		public UILabel timeLabel;
		public UILabel[] championNames;
		public UILabel[] championScores;
		public UILabel noChampionLabel;

		public override void OnShow(UIControler.UIParameter orgParam)
		{
			base.OnShow(orgParam);
			AnniversaryIapPayload payload = AnniversaryIapPayload.Instance;
			timeLabel.text = payload.FormatTimeStamp(payload.TournamentStartTime, payload.EndTime);
			ShowChampions(null);
			Hashtable postData = new Hashtable();
			postData.Add("uid", PlayerData.inst.uid);
			MessageHub.inst.GetPortByAction("anniversary:getChampionList").SendRequest(postData, delegate (bool ret, object data)
			{
				Hashtable ht = data as Hashtable;
				if (ret && ht != null)
					ShowChampions(ht["champions"] as ArrayList);
			}, true);
		}

		/// <summary>
		/// Each entry holds the champion's name, kingdom (world_id) and score; rows beyond the list
		/// stay empty, and an empty list shows the no-champion label.
		/// </summary>
		private void ShowChampions(ArrayList champions)
		{
			int count = champions != null ? champions.Count : 0;
			for (int i = 0; i < championNames.Length; i++)
			{
				Hashtable entry = i < count ? champions[i] as Hashtable : null;
				string name = string.Empty;
				long worldId = 0;
				long score = 0;
				DatabaseTools.UpdateData(entry, "name", ref name);
				DatabaseTools.UpdateData(entry, "world_id", ref worldId);
				DatabaseTools.UpdateData(entry, "score", ref score);
				championNames[i].text = entry != null ? string.Format("{0}. {1} (#{2})", i + 1, name, worldId) : string.Empty;
				championScores[i].text = entry != null ? Utils.FormatThousands(score.ToString()) : string.Empty;
			}
			noChampionLabel.gameObject.SetActive(count == 0);
		}
	}
}
