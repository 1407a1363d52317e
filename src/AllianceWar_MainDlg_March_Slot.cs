/*
 * One march row of the alliance war list: the marching side on the left, the target on the right,
 * and a progress bar with the time left until arrival. Setup fills both sides from the march
 * record; the subclasses swap sides or draw buildings in place of players. The bar ticks once a
 * second while the slot is alive.
 */
using System;
using UnityEngine;

public class AllianceWar_MainDlg_March_Slot : MonoBehaviour
{
	[Serializable]
	public class Panel
	{
		public UITexture leftIcon;
		public UILabel leftName;
		public UILabel leftLocation;
		public UITexture rightIcon;
		public UILabel rightName;
		public UILabel rightLocation;
		public UIProgressBar marchProgress;
		public UILabel marchProgressText;
	}

	public class Data
	{
		public long marchId;
		public Coordinate leftLocation;
		public Coordinate rightLocation;
	}

	public Panel panel;
	protected Data data = new Data();

	private void OnEnable()
	{
		Oscillator.Instance.secondEvent += OnSecond;
	}

	private void OnDisable()
	{
		Oscillator.Instance.secondEvent -= OnSecond;
	}

	/// <summary>
	/// The owner goes on the left and the target on the right.
	/// </summary>
	public virtual void Setup(long marchId)
	{
		DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(marchId);
		if (marchData != null)
		{
			data.marchId = marchId;
			SetLeftItems(marchData, DB.DBManager.inst.DB_User.Get(marchData.ownerUid), marchData.startLocation);
			SetRightItems(marchData, DB.DBManager.inst.DB_User.Get(marchData.targetUid), marchData.targetLocation);
			OnSecond(NetServerTime.inst.ServerTimestamp);
		}
	}

	protected virtual void SetLeftItems(DB.MarchData marchData, DB.UserData userData, Coordinate location)
	{
		SetUserItems(userData, panel.leftIcon, panel.leftName);
		panel.leftLocation.text = $"X:{location.X}, Y:{location.Y}";
		data.leftLocation = location;
	}

	protected virtual void SetRightItems(DB.MarchData marchData, DB.UserData userData, Coordinate location)
	{
		SetUserItems(userData, panel.rightIcon, panel.rightName);
		panel.rightLocation.text = $"X:{location.X}, Y:{location.Y}";
		data.rightLocation = location;
	}

	/// <summary>
	/// Portrait, lord title frame and name, with the alliance acronym in brackets when the user
	/// has one. Nothing changes for an unknown user.
	/// </summary>
	private void SetUserItems(DB.UserData userData, UITexture icon, UILabel nameLabel)
	{
		if (userData == null)
		{
			return;
		}
		DB.AllianceData allianceData = DB.DBManager.inst.DB_Alliance.Get(userData.allianceId);
		if (allianceData != null)
		{
			nameLabel.text = string.Format("[{0}]{1}", allianceData.allianceAcronym, userData.userName);
		}
		else
		{
			nameLabel.text = userData.userName;
		}
		BuilderFactory.Instance.HandyBuild(icon, userData.PortraitIconPath, null, true, false, string.Empty);
		LordTitlePayload.Instance.ApplyUserAvator(icon, userData.LordTitle, 1);
	}

	/// <summary>
	/// Replaces whatever model hangs under parent with a fresh tile prefab drawn on the
	/// SmallViewport layer. Returns null when the prefab cannot be loaded.
	/// </summary>
	protected GameObject RegenerateTargetGameObject(string prefabName, Transform parent)
	{
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
		}
		GameObject prefab = AssetManager.Instance.HandyLoad("Prefab/Tiles/" + prefabName, null) as GameObject;
		if (prefab == null)
		{
			return null;
		}
		GameObject obj = UnityEngine.Object.Instantiate(prefab);
		obj.name = prefabName;
		int layer = LayerMask.NameToLayer("SmallViewport");
		Transform[] transformList = obj.GetComponentsInChildren<Transform>();
		for (int i = 0; i < transformList.Length; i++)
		{
			transformList[i].gameObject.layer = layer;
		}
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	/// <summary>
	/// Moves the bar to the share of the way already marched and shows the time left.
	/// </summary>
	protected virtual void OnSecond(int time)
	{
		DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(data.marchId);
		if (marchData == null || panel.marchProgress == null)
		{
			return;
		}
		long duration = marchData.endTime - marchData.startTime;
		long left = marchData.endTime - time;
		if (left < 0)
		{
			left = 0;
		}
		panel.marchProgress.value = duration > 0 ? (float)(time - marchData.startTime) / duration : 1f;
		panel.marchProgressText.text = string.Format("{0} {1}", Utils.XLAT("war_rally_marching"), Utils.FormatTime(left, false, false, true));
	}
}
