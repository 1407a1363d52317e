/*
 * Shows a march reinforcing a fortress. The owner goes on the left. The right side always shows
 * the fortress model, with the name of the fortress at the target coordinate.
 */
using UnityEngine;

public class AllianceWar_MainDlg_Fortress_March_Reinforce : AllianceWar_MainDlg_March_Slot
{
	public override void Setup(long marchId)
	{
		DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(marchId);
		if (marchData != null)
		{
			data.marchId = marchId;
			SetLeftItems(marchData, DB.DBManager.inst.DB_User.Get(marchData.ownerUid), marchData.ownerLocation);
			SetRightItems(marchData, DB.DBManager.inst.DB_User.Get(marchData.targetUid), marchData.targetLocation);
			OnSecond(NetServerTime.inst.ServerTimestamp);
		}
	}

	protected override void SetRightItems(DB.MarchData marchData, DB.UserData userData, Coordinate location)
	{
		// The fortress prefab is loaded and instantiated here directly rather than through
		// RegenerateTargetGameObject, so every child is moved to the SmallViewport layer by hand.
		string path = "Prefab/Tiles/" + "tiles_alliance_fortress";
		GameObject obj = Object.Instantiate(AssetManager.Instance.HandyLoad(path, null) as GameObject);
		if (obj != null)
		{
			obj.name = "fortress";
			Transform[] transformList = obj.GetComponentsInChildren<Transform>();
			if (transformList != null)
			{
				for (int i = 0; i < transformList.Length; i++)
				{
					transformList[i].gameObject.layer = LayerMask.NameToLayer("SmallViewport");
				}
			}
			// After the layer change the model is parented under the right icon, with position
			// zeroed and unit scale.
			obj.transform.parent = panel.rightIcon.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
		}

		DB.AllianceFortressData fortressData = DB.DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(location);
		AllianceBuildingStaticInfo staticInfo = fortressData != null ? ConfigManager.inst.DB_AllianceBuildings.Get(fortressData.ConfigId) : null;
		// A non-empty custom fortress name wins over the configured LocalName.
		if (fortressData != null && !string.IsNullOrEmpty(fortressData.Name))
		{
			panel.rightName.text = fortressData.Name;
		}
		else
		{
			panel.rightName.text = staticInfo != null ? staticInfo.LocalName : string.Empty;
		}
		// The coordinate label and data.rightLocation are always written.
		panel.rightLocation.text = $"X:{location.X}, Y:{location.Y}";
		data.rightLocation = location;
	}
}
