/*
 * One past ranking period of the fallen knight event: the period's date and its ranking list in
 * rank order (first entry is rank 1). Type 0 is an alliance ranking, type 1 the player's own.
 * Each list entry is a table with the ranked name and score; rows beyond the list are hidden.
 */
using System;
using System.Collections;
using UnityEngine;

public class FallenKnightRankListItemRenderer : MonoBehaviour
{
	[Serializable]
	public class ItemInfo
	{
		public UILabel rankNumberLabel;
		public UILabel displayedNameLabel;
		public UILabel rankScoreLabel;
	}

	public UILabel rankedTimeLabel;
	public ItemInfo[] rows;

	public void SetData(int type, ArrayList rankList, string rankTime)
	{
		long time = 0;
		long.TryParse(rankTime, out time);
		rankedTimeLabel.text = time > 0 ? Utils.FormatTimeYYYYMMDD(time, "/") : string.Empty;

		for (int i = 0; i < rows.Length; i++)
		{
			Hashtable entry = (rankList != null && i < rankList.Count) ? rankList[i] as Hashtable : null;
			if (entry == null)
			{
				rows[i].rankNumberLabel.transform.parent.gameObject.SetActive(false);
				continue;
			}
			string name = string.Empty;
			long score = 0;
			DB.DatabaseTools.UpdateData(entry, "name", ref name);
			DB.DatabaseTools.UpdateData(entry, "score", ref score);
			rows[i].rankNumberLabel.text = "NO." + (i + 1);
			rows[i].displayedNameLabel.text = string.IsNullOrEmpty(name) ? "~" : name;
			rows[i].rankScoreLabel.text = Utils.FormatThousands(score.ToString());
			rows[i].rankNumberLabel.transform.parent.gameObject.SetActive(true);
		}
	}
}
