using System.Collections;
using UnityEngine;
using UI;

/// <summary>
/// Base of the mail report popups: a popup with a header picture, a title and a time label that
/// each report fills, and a way to the place the report is about.
/// </summary>
public class BaseReportPopup : Popup
{
	/// <summary>The report's raw table as the mail carried it.</summary>
	public class Parameter : PopupParameter
	{
		public Hashtable hashtable;
	}

	protected Parameter param;

	public UITexture headerTexture;
	public UILabel title;
	public UILabel time;
	public GameObject btnCollectionBase;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		param = orgParam as Parameter;
	}

	/// <summary>
	/// Closes the screens and shows the world map at kingdom k, x, y, switching from the city to
	/// the map first when needed.
	/// </summary>
	protected void GoToTargetPlace(int k, int x, int y)
	{
		Coordinate location = new Coordinate(k, x, y);
		UIManager.inst.CloseDlg();
		UIManager.inst.CloseAllPopup();
		if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
		{
			UIManager.inst.Cloud.CoverCloud(() => {
				CitadelSystem.inst.ForceHide();
				GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
				if (PVPSystem.Instance.Controller == null)
				{
					PVPMapData.Initialize();
					PVPSystem.Instance.Setup(PVPMapData.MapData);
				}
				Utils.ExecuteInSecs(0f, () => {
					UIManager.inst.Cloud.PokeCloud(() => {
						PVPSystem.Instance.Map.GotoLocation(location, false);
						UIManager.inst.tileCamera.StartAutoZoom();
					});
				});
			});
		}
		else
		{
			PVPSystem.Instance.Map.GotoLocation(location, false);
		}
	}
}
