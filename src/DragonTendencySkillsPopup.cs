/*
 * Shows the tendency of Parameter.dragonData: the name comes from Utils, and the skill description
 * and icon come from the tendency boost table entry for that tendency. OnHide gives the icon back
 * to the builder.
 */
using DB;
using UI;

/// <summary>
/// Shows the tendency of a dragon (Parameter.dragonData): its name, the description of its skill
/// and its icon.
/// </summary>
public class DragonTendencySkillsPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public DragonData dragonData;
    }

    public UILabel tendencyName;
    public UILabel tendencyDesc;
    public UITexture tendencyIcon;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        DragonData dragonData = (orgParam as Parameter).dragonData;
        ConfigDragonTendencyBoostInfo info = ConfigManager.inst.DB_ConfigDragonTendencyBoost.GetData(dragonData.tendency);
        tendencyName.text = Utils.GetDragonTendencyDesc(dragonData);
        // With no table entry for the tendency, the description stays empty and no icon is built.
        tendencyDesc.text = info != null ? info.LocalSkillDesc : string.Empty;
        if (info != null)
            BuilderFactory.Instance.HandyBuild(tendencyIcon, info.IconPath);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        // Releases the icon built in OnShow before the popup hides.
        BuilderFactory.Instance.Release(tendencyIcon);
        base.OnHide(orgParam);
    }

    public void OnCloseBtnClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
