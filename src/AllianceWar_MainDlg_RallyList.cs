/*
 * One side of a rally in the alliance war list: who leads it (a player, a fortress, a boss or a
 * fallen knight), how many troops stand on it, whether it is the attacking side and whether the
 * player may join it. The slots fill the shared param and hand it to Setup.
 */
using System;
using UnityEngine;

public class AllianceWar_MainDlg_RallyList : MonoBehaviour
{
	public class Params
	{
		public enum RallyListType
		{
			MEMBER,
			FORTRESS,
			BOSS,
			FALLEN_KNIGHT
		}

		public string ownerName;
		public int ownerPortrait;
		public string ownerCustomIconUrl;
		public int ownerLordTitleId;
		public string bossIcon;
		public DB.RallyData.RallySubType rallySubType;
		public long memberCount;
		public bool canJoin;
		public bool isAttack;
		public RallyListType rallyType;
	}

	/// <summary>
	/// Shared by all slots; each fill overwrites the fields it shows before calling Setup.
	/// </summary>
	public static Params param = new Params();

	[Serializable]
	public class Panel
	{
		public UITexture ownerIcon;
		public UILabel ownerName;
		public UILabel memberCount;
		public GameObject attackMark;
		public GameObject defenseMark;
		public GameObject superRallyMark;
		public GameObject joinButton;
	}

	public Panel panel;

	/// <summary>
	/// Players and fallen knights show a portrait, bosses show
	/// their image, fortresses show only their name.
	/// </summary>
	public void Setup(Params p)
	{
		panel.ownerName.text = p.ownerName;
		panel.memberCount.text = p.memberCount.ToString();
		panel.attackMark.SetActive(p.isAttack);
		panel.defenseMark.SetActive(!p.isAttack);
		panel.superRallyMark.SetActive(p.rallySubType == DB.RallyData.RallySubType.TYPE_RALLY_SUPER);
		panel.joinButton.SetActive(p.canJoin);
		switch (p.rallyType)
		{
			case Params.RallyListType.MEMBER:
				panel.ownerIcon.gameObject.SetActive(true);
				BuilderFactory.Instance.HandyBuild(panel.ownerIcon, DB.UserData.GetPortraitIconPath(p.ownerPortrait), null, true, false, string.Empty);
				LordTitlePayload.Instance.ApplyUserAvator(panel.ownerIcon, p.ownerLordTitleId, 1);
				break;
			case Params.RallyListType.FALLEN_KNIGHT:
				panel.ownerIcon.gameObject.SetActive(true);
				BuilderFactory.Instance.HandyBuild(panel.ownerIcon, DB.UserData.GetPortraitIconPath(p.ownerPortrait), null, true, false, string.Empty);
				break;
			case Params.RallyListType.BOSS:
				panel.ownerIcon.gameObject.SetActive(true);
				BuilderFactory.Instance.HandyBuild(panel.ownerIcon, p.bossIcon, null, true, false, string.Empty);
				break;
			default:
				panel.ownerIcon.gameObject.SetActive(false);
				break;
		}
	}
}
