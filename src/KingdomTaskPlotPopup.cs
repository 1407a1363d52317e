/*
 * Fills a title and story text from localization keys over a banner texture that is built on open
 * and released on close.
 */
using UI;

/// <summary>
/// The story behind the kingdom task, opened from the kingdom task dialog.
/// </summary>
public class KingdomTaskPlotPopup : Popup
{
	private const string BG_PATH = "Texture/GUI_Textures/kingdom_task_plot_banner";

	public UILabel title;
	public UILabel plotDes;
	public UITexture background;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		title.text = Utils.XLAT("kingdom_task_story_title");
		plotDes.text = Utils.XLAT("kingdom_task_story_description");
		BuilderFactory.Instance.HandyBuild(background, BG_PATH);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		// Releases the banner built in OnOpen, so each opening builds it again.
		BuilderFactory.Instance.Release(background);
	}

	public void OnCloseBtnClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
