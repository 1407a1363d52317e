using DB;
using UI;

/// <summary>
/// The refining screen of one of the player's gems (Parameter.gemId, of Parameter.slotType):
/// shows the gem's icon, level and experience towards the next level.
/// </summary>
public class EquipmentGemRefineDlg : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public long gemId;
        public GemConstant.SlotType slotType;
    }

    public UITexture gemIcon;
    public UILabel gemLevel;
    public UIProgressBar expProgress;
    public UILabel expValue;

    private Parameter _parameter;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _parameter = orgParam as Parameter;
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        BuilderFactory.Instance.Release(gemIcon);
        base.OnHide(orgParam);
    }

    private void UpdateUI()
    {
        GemData gem = DBManager.inst.DB_Gems.Get(_parameter.gemId);
        ConfigEquipmentGemInfo config = gem.Config;
        BuilderFactory.Instance.HandyBuild(gemIcon, config.IconPath, null);
        gemLevel.text = Utils.XLAT("id_lv") + " " + config.level;
        // A gem at its last level needs no more experience and shows as maxed.
        if (config.expReqToNext > 0)
        {
            expProgress.value = (float)gem.Exp / config.expReqToNext;
            expValue.text = string.Format("{0}/{1}", gem.Exp, config.expReqToNext);
        }
        else
        {
            expProgress.value = 1f;
            expValue.text = Utils.XLAT("id_uppercase_maxed");
        }
    }
}
