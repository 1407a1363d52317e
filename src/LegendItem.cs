using DB;
using UnityEngine;

/// <summary>
/// Shows one of the player's legends: portrait, name and level.
/// </summary>
public class LegendItem : MonoBehaviour
{
	public UITexture portrait;
	public UILabel legendName;
	public UILabel legendLevel;

	/// <summary>
	/// A legend the player does not own, or one missing from the config, leaves the item as it was.
	/// </summary>
	public void SetData(long legendId)
	{
		LegendData data = DBManager.inst.DB_Legend.GetLegend(legendId);
		if (data == null)
			return;
		LegendInfo info = ConfigManager.inst.DB_Legend.GetLegendInfo(data.LegendID);
		if (info == null)
			return;
		BuilderFactory.Instance.HandyBuild(portrait, info.ImagePath);
		legendName.text = info.Loc_Name;
		legendLevel.text = Utils.XLAT("id_lv") + data.level;
	}
}
