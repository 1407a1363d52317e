/*
 * Shows the icon, localized name and localized description of the talent passed in through its
 * Parameter.
 */
using UI;


public class DragonKnightTalentSkillDetailPopup : Popup
{
    public UITexture m_SkillIcon;
    public UILabel m_SkillName;
    public UILabel m_SkillDesc;

    public void OnClosePressed() { UIManager.inst.ClosePopup(ID); }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter data = orgParam as Parameter;

        // With no talent info the icon and labels keep whatever they showed before.
        if(data.talentInfo != null) {
            BuilderFactory.Instance.HandyBuild(m_SkillIcon, data.talentInfo.imagePath, null, false, true, string.Empty);
            m_SkillName.text = data.talentInfo.LocName;
            m_SkillDesc.text = data.talentInfo.LocDescription;
        }
    }

    public class Parameter : PopupParameter
    {
        public DragonKnightTalentInfo talentInfo;
    }
}
