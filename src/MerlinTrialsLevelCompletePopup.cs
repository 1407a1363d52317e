using UI;

/// <summary>
/// The popup shown when a Merlin trials group is completed ("MerlinTrials/MerlinLevelCompletePopup"):
/// the group's name and icon.
/// </summary>
public class MerlinTrialsLevelCompletePopup : Popup
{
    public class Parameter : PopupParameter
    {
        /// <summary>
        /// The completed trial group (MerlinTrialsMainInfo.trialId).
        /// </summary>
        public int groupId;
    }

    public UILabel groupName;
    public UITexture groupIcon;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        MerlinTrialsGroupInfo group = param == null ? null : ConfigManager.inst.DB_MerlinTrialsGroup.Get(param.groupId);
        if (group == null)
            return;
        groupName.text = Utils.XLAT("trial_complete_description", "0", Utils.XLAT(group.id + "_name"));
        BuilderFactory.Instance.HandyBuild(groupIcon, group.TypeIconPath);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        BuilderFactory.Instance.Release(groupIcon);
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
