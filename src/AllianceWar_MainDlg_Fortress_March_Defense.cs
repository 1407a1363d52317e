/*
 * Shows a march against a fortress from the defending side. Setup puts the target building on the
 * left and the marching owner with their location on the right, then draws the timer. SetLeftItems
 * picks the model and name from the fortress record at the target coordinate. A coordinate without
 * a record is treated as the dragon altar.
 */
using UnityEngine;

public class AllianceWar_MainDlg_Fortress_March_Defense : AllianceWar_MainDlg_March_Slot
{
	public override void Setup(long marchId)
	{
		DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(marchId);
		if (marchData != null)
		{
			data.marchId = marchId;
			// The left side takes the target uid and location and the right side the owner's, so
			// the defended building appears on the left.
			SetLeftItems(marchData, DB.DBManager.inst.DB_User.Get(marchData.targetUid), marchData.targetLocation);
			SetRightItems(marchData, DB.DBManager.inst.DB_User.Get(marchData.ownerUid), marchData.ownerLocation);
			OnSecond(NetServerTime.inst.ServerTimestamp);
		}
	}

	protected override void SetLeftItems(DB.MarchData marchData, DB.UserData userData, Coordinate location)
	{
		DB.AllianceFortressData fortressData = DB.DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(location);
		if (fortressData != null)
		{
			string prefabName = string.Empty;
			GameObject newObject = null;
			AllianceBuildingStaticInfo staticInfo = ConfigManager.inst.DB_AllianceBuildings.Get(fortressData.ConfigId);
			// Type 0 gets the fortress model at 0.6 scale, raised 60 units. Type 1 gets the turret
			// at the origin and full scale. Other types get no model, so the controller step below
			// is skipped.
			if (staticInfo.type == 0)
			{
				prefabName = "tiles_alliance_fortress";
				newObject = RegenerateTargetGameObject(prefabName, panel.leftIcon.transform);
				newObject.transform.localPosition = new Vector3(0, 60f, 0f);
				newObject.transform.localScale = Vector3.one * 0.6f;
			}
			else if (staticInfo.type == 1)
			{
				prefabName = "tiles_alliance_turret";
				newObject = RegenerateTargetGameObject(prefabName, panel.leftIcon.transform);
				newObject.transform.localPosition = new Vector3(0, 0, 0f);
				newObject.transform.localScale = Vector3.one;
			}
			if (newObject != null)
			{
				// The controller is looked up only on a newly built model and, when present, is
				// updated from the fortress record.
				AllianceFortressController afc = newObject.GetComponent<AllianceFortressController>();
				if (afc)
				{
					afc.UpdateForWarList(fortressData);
				}
			}

			// name
			// A non-empty custom name from the fortress record at the coordinate wins over the
			// configured LocalName.
			if (!string.IsNullOrEmpty(fortressData.Name))
			{
				panel.leftName.text = fortressData.Name;
			}
			else
			{
				panel.leftName.text = staticInfo.LocalName;
			}
		}
		else
		{
			// No fortress at the coordinate means the altar. Its model sits at 0.6 scale, raised
			// 60 units, with its controller reset and particles stopped.
			GameObject newObject = RegenerateTargetGameObject("tiles_alliance_dragon_altar", panel.leftIcon.transform);
			if (newObject != null)
			{
				newObject.transform.localPosition = new Vector3(0, 60f, 0f);
				newObject.transform.localScale = Vector3.one * 0.6f;
				AllianceDragonAltarController afc = newObject.GetComponent<AllianceDragonAltarController>();
				if (afc)
				{
					afc.Reset();
				}
				Utils.StopParticles(newObject, false);
			}
			panel.leftName.text = Utils.XLAT("alliance_altar_name");
		}
		// The location label and data.leftLocation are written on both branches.
		panel.leftLocation.text = $"X:{location.X}, Y:{location.Y}";
		data.leftLocation = location;
	}
}
