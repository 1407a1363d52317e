/*
 * Shows a confirmation popup about cancelling troop training in a building. Initialize fills the
 * labels from localization keys, reads the troop count from the building's current training job,
 * loads the unit icon and stores both callbacks. OnOK and OnNo run their callback, then OnClose
 * closes the popup and releases the icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

public class CancelTrainPopup : PopupBase
{
    public System.Action onOK;
    public System.Action onNO;
    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_ContentLabel;

    [SerializeField]
    private UILabel m_Content2Label;

    [SerializeField]
    private UILabel m_OkayLabel;

    [SerializeField]
    private UIButton m_OkayButton;

    [SerializeField]
    private UILabel m_NoayLabel;

    [SerializeField]
    private UIButton m_NoayButton;

    [SerializeField]
    private UIButton m_CloseButton;

    [SerializeField]
    private UITexture m_IconTexture;

    public void Initialize(string titleKey, string contentKey, string content2Key, string okKey, string noKey, System.Action okCallback, System.Action noCallBack, long buildingID)
    {
        m_TitleLabel.text = ScriptLocalization.Get(titleKey,true);
        // The building's mTrainingJobID leads to the running job, whose data hashtable carries the
        // troop_count shown in the content text.
        CityManager.BuildingItem building = CityManager.inst.GetBuildingFromID(buildingID);
        Unit_StatisticsInfo unitInfo = BarracksManager.Instance.GetCurrentTrainningUnit(buildingID);
        JobHandle job = JobManager.Instance.GetJob(building.mTrainingJobID);
        Hashtable data = job.Data as Hashtable;
        long troopCount = Utils.TryParseLong(data, "troop_count");

        // These values fill placeholders in the content text and carry color tags, e.g. a count of
        // 50 becomes "[ffaa00]50", while the troop name ends with "[-]", which ends an earlier
        // color tag.
        Dictionary<string,string> para = new Dictionary<string,string>();
        para.Add("troops_name",ScriptLocalization.Get(unitInfo.Troop_Name_LOC_ID,true)  + "[-]");
        para.Add("NO.", string.Format("[{0}]", "ffaa00") + troopCount);

        m_ContentLabel.text = ScriptLocalization.GetWithPara(contentKey, para, true);
        m_Content2Label.text = ScriptLocalization.Get(content2Key, true);
        m_OkayLabel.text = ScriptLocalization.Get(okKey,true);
        m_NoayLabel.text = ScriptLocalization.Get(noKey, true);

        BuilderFactory.Instance.HandyBuild(m_IconTexture, unitInfo.Troop_ICON, null, true, false, string.Empty);

        onOK = okCallback;
        onNO = noCallBack;
    }

    public void OnOK()
    {
        if (onOK != null)
            onOK();
        // The callback runs before the popup closes, so it sees the popup still open.
        OnClose();
    }

    public void OnNo()
    {
        if (onNO != null)
            onNO();
        OnClose();
    }

    public void OnClose()
    {
        // Pairs with the HandyBuild call in Initialize, freeing the icon that was loaded for this
        // popup.
        Close();

        BuilderFactory.Instance.Release(m_IconTexture);
    }

}
