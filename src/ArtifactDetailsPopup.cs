/*
 * Shows the full details of one artifact chosen by config id: its images, benefits, description,
 * name colour and either an availability duration or a protection countdown. Time-limited
 * artifacts show a purple name, their configured limit time and the time-limited frame. Other
 * artifacts show a gold name, the normal frame and a protection countdown from the player's
 * artifact data. That countdown is refreshed every second through the Oscillator tick, subscribed
 * in OnShow and removed in OnHide.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
using DB;
using UI;

public class ArtifactDetailsPopup : Popup
{
    public UITexture artifactFrame;
    public UITexture artifactTexture;
    public UILabel artifactName;
    public UILabel artifactSpecificDesc;
    public UILabel artifactTimesLimitedText;
    public UILabel artifactProtectedTime;
    public GameObject artifactProtectedTimeNode;
    public UILabel artifactAvaliableTime;
    public GameObject artifactAvaliableTimeNode;
    public GameObject specialEffectNode;
    public UIScrollView scrollView;
    public UITable table;
    public EquipmentBenefits benefitContent;
    private long _artifactId;
    /// <summary>
    /// The label's starting position, captured on first use. Each refresh restores it before any
    /// downward shift, so the shift never stacks.
    /// </summary>
    private Vector3 _artifactNameOrigin;
    private bool _artifactNameOriginSaved;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        ArtifactDetailsPopup.Parameter content = orgParam as ArtifactDetailsPopup.Parameter;
        if(content != null)
        {
            _artifactId = content.artifactId;
        }
        AddEventHandler();
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        RemoveEventHandler();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    private void UpdateUI()
    {
        ShowArtifactDetails();
        ShowArtifactProtectedTime();
    }

    private void ShowArtifactDetails()
    {
        var artifactInfo = ConfigManager.inst.DB_Artifact.Get(_artifactId);
        if(artifactInfo == null)
        {
            return;
        }
        
        if(artifactInfo.benefits != null)
        {
            benefitContent.Init(artifactInfo.benefits);
        }
        BuilderFactory.Instance.HandyBuild(artifactTexture, artifactInfo.ImagePath, null);
        // For artifacts with limited uses, the count shows the full config limit twice, for
        // example "3/3", because this view reads only config and no usage.
        NGUITools.SetActive(artifactTimesLimitedText.gameObject, false);
        if (artifactInfo.activeEffect == "magic_source_stone")
        {
            artifactSpecificDesc.text = artifactInfo.GetSpecialDescription(artifactInfo.deleteTypeParam, (int)artifactInfo.activeEffectValue);
            var param = new Dictionary<string, string>();
            param.Add("0", string.Format("{0}/{1}", (int)artifactInfo.activeEffectValue2, (int)artifactInfo.activeEffectValue2));
            artifactTimesLimitedText.text = ScriptLocalization.GetWithPara("artifact_temp_peace_shields_remaining", param);
            NGUITools.SetActive(artifactTimesLimitedText.gameObject, true);
        }
        else
        {
            artifactSpecificDesc.text = artifactInfo.Description;
        }
        // The special-effect block's visibility depends on the description field.
        if(string.IsNullOrEmpty(artifactInfo.description))
        {
            NGUITools.SetActive(specialEffectNode, false);
        }
        else
        {
            NGUITools.SetActive(specialEffectNode, true);
        }

        if(!_artifactNameOriginSaved)
        {
            _artifactNameOrigin = artifactName.transform.localPosition;
            _artifactNameOriginSaved = true;
        }
        artifactName.transform.localPosition = _artifactNameOrigin;

        if(artifactInfo.IsTimeLimitArtifact)
        {
            artifactName.text = string.Format("[98339E]{0}[-]", artifactInfo.Name);
            var param = new Dictionary<string, string>();
            param.Add("0", Utils.FormatTime(artifactInfo.ArtifactLimitTime, false, false, true));
            artifactAvaliableTime.text = ScriptLocalization.GetWithPara("artifact_temp_time_num", param);
            NGUITools.SetActive(artifactAvaliableTimeNode, true);
            NGUITools.SetActive(artifactProtectedTimeNode, false);

            BuilderFactory.Instance.HandyBuild(artifactFrame, artifactInfo.TimeLimitedArtifactFramePath, null);
        }
        else
        {
            artifactName.text = string.Format("[E1A31D]{0}[-]", artifactInfo.Name);
            var data = DBManager.inst.DB_Artifact.GetArtifactData(PlayerData.inst.userData.world_id, _artifactId);
            if(data == null || data.ProtectedLeftTime <= 0)
            {
                // With no protection line shown, the name moves down by 50 units to fill the gap.
                // The move builds on the original position, which is restored on each call.
                artifactName.transform.localPosition = new Vector3(artifactName.transform.localPosition.x, artifactName.transform.localPosition.y - 50, 0);
            }

            BuilderFactory.Instance.HandyBuild(artifactFrame, artifactInfo.NormalArtifactFramePath, null);
        }
            
        // After a short delay, the table and scroll view are laid out again to fit the content
        // changed above.
        Utils.ExecuteInSecs(0.05f, ()=> {
            table.repositionNow = true;
            table.Reposition();
            scrollView.ResetPosition();
        });
    }

    private void ShowArtifactProtectedTime()
    {
        var artifactInfo = ConfigManager.inst.DB_Artifact.Get(_artifactId);
        if (artifactInfo == null)
        {
            return;
        }
        // Time-limited artifacts are skipped, so their protection node keeps the hidden state set
        // in ShowArtifactDetails. Other artifacts show the node only while ProtectedLeftTime is
        // above zero.
        if (!artifactInfo.IsTimeLimitArtifact)
        {
            var data = DBManager.inst.DB_Artifact.GetArtifactData(PlayerData.inst.userData.world_id, _artifactId);
            if (data != null && data.ProtectedLeftTime > 0)
            {
                artifactProtectedTime.text = Utils.FormatTime(data.ProtectedLeftTime, true, false, true);
                NGUITools.SetActive(artifactProtectedTimeNode, true);
            }
            else
            {
                NGUITools.SetActive(artifactProtectedTimeNode, false);
            }
        }
    }

    private void OnSecondHandler(int time)
    {
        ShowArtifactProtectedTime();
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecondHandler;
    }

    private void RemoveEventHandler()
    {
        // The handler is removed only while Oscillator reports it is available, so hiding does not
        // go through Instance otherwise.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondHandler;
        }
    }

    public class Parameter : Popup.PopupParameter
    {
        public long artifactId;
    }
}
