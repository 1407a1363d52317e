/*
 * Shows a march attacking a fortress, turret or the altar. The right side gets a 3D tile model
 * chosen from the building found at the target coordinate, plus its name and coordinate. A
 * coordinate with no fortress record is shown as the dragon altar.
 */
using UnityEngine;

public class AllianceWar_MainDlg_Fortress_March_Attack : AllianceWar_MainDlg_March_Slot
{
	protected override void SetRightItems(DB.MarchData marchData, DB.UserData userData, Coordinate location)
	{
		DB.AllianceFortressData fortressData = DB.DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(location);
		if (fortressData != null)
		{
			string prefabName = string.Empty;
			GameObject newObject = null;
			AllianceBuildingStaticInfo staticInfo = ConfigManager.inst.DB_AllianceBuildings.Get(fortressData.ConfigId);
			// Building type 0 gets the fortress model, shrunk to 0.6 and raised 60 units. Type 1
			// gets the turret model at the origin and full scale. Any other type gets no model.
			if (staticInfo.type == 0)
			{
				prefabName = "tiles_alliance_fortress";
				newObject = RegenerateTargetGameObject(prefabName, panel.rightIcon.transform);
				newObject.transform.localPosition = new Vector3(0, 60f, 0f);
				newObject.transform.localScale = Vector3.one * 0.6f;
			}
			else if (staticInfo.type == 1)
			{
				prefabName = "tiles_alliance_turret";
				newObject = RegenerateTargetGameObject(prefabName, panel.rightIcon.transform);
				newObject.transform.localPosition = new Vector3(0, 0, 0f);
				newObject.transform.localScale = Vector3.one;
			}
			if (newObject != null)
			{
				AllianceFortressController afc = newObject.GetComponent<AllianceFortressController>();
				// The controller is optional; when present it updates the model from the fortress
				// record.
				if (afc)
				{
					afc.UpdateForWarList(fortressData);
				}
			}

			// name
			// A non-empty custom name on the fortress record at this coordinate is shown; otherwise
			// the configured LocalName is used.
			if (!string.IsNullOrEmpty(fortressData.Name))
			{
				panel.rightName.text = fortressData.Name;
			}
			else
			{
				panel.rightName.text = staticInfo.LocalName;
			}
		}
		else
		{
			// With no fortress at the coordinate, the altar model is shown. The code resets its
			// controller and stops its particles.
			GameObject newObject = RegenerateTargetGameObject("tiles_alliance_dragon_altar", panel.rightIcon.transform);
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
			panel.rightName.text = Utils.XLAT("alliance_altar_name");

		}
		// The label and data.rightLocation are set on every path.
		panel.rightLocation.text = $"X:{location.X}, Y:{location.Y}";
		data.rightLocation = location;
	}
}
