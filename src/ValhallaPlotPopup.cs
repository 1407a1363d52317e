/*
 * Popup showing the hall's story intro: on open it fills the title and description from
 * localization keys and loads the banner texture into background. The close button closes this
 * popup by its ID, and closing does no extra work.
 */
using DB;
using UI;
using UnityEngine;

public class ValhallaPlotPopup : Popup 
{
    public UILabel title;
    public UILabel plotDes;
    public UITexture background;

    private const string BG_PATH = "Texture/GUI_Textures/valhalla_plot_banner";
    private const string PLOT_TITLE = "alliance_hero_hall_story_intro_title";
    private const string PLOT_DES = "alliance_hero_hall_story_intro_description";
    

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        title.text = I2.Loc.ScriptLocalization.Get(PLOT_TITLE);
        plotDes.text = I2.Loc.ScriptLocalization.Get(PLOT_DES);

        BuilderFactory.Instance.HandyBuild(background, BG_PATH, null, true, false, string.Empty);
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(this.ID);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {

    }
}
