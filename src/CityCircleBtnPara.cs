/// <summary>
/// One button of a building's circle menu: its icon (atlas and sprite), its label key, what a
/// tap does and whether it can be tapped.
/// </summary>
public class CityCircleBtnPara
{
	public AtlasType atlas;
	public string spriteName;
	public string locKey;
	public EventDelegate onClick;
	public bool isEnabled;

	public CityCircleBtnPara(AtlasType atlas, string spriteName, string locKey, EventDelegate onClick, bool isEnabled)
	{
		this.atlas = atlas;
		this.spriteName = spriteName;
		this.locKey = locKey;
		this.onClick = onClick;
		this.isEnabled = isEnabled;
	}
}
