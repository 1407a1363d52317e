/*
 * Shows one troop type's portrait, localized name and count; the texture path is a fixed prefix
 * plus the unit's image name, and Clear releases that texture through BuilderFactory.
 */
using DB;
using UnityEngine;

public class AllianceRallyTroopItem : MonoBehaviour {
	
	private  const string TEXTURE_PATH_PRE = "Texture/Unit/portrait_unit_";
	public UILabel troopsName;
	public UITexture icon;
	public UILabel troopCount;

	public void SetTroopInfo(Unit_StatisticsInfo unit, int count)
	{
		BuilderFactory.Instance.HandyBuild (icon, string.Format ("{0}{1}", TEXTURE_PATH_PRE, unit.Image), null, true, false, string.Empty);
		// The localization key is the unit ID followed by _name.
		troopsName.text = I2.Loc.ScriptLocalization.Get(string.Format ("{0}{1}",unit.ID,"_name"),true);
		troopCount.text = count.ToString ();
	}

	public void Clear()
	{
		BuilderFactory.Instance.Release(icon);
	}
}
