/*
 * Shows an artifact's name and its gain-method description, looked up by the artifact id passed in
 * Parameter.
 */
using UI;
using UnityEngine;

public class ArtifactDescriptionPopup : Popup
{
    public UILabel artifactName;
    public UILabel artifactSpecificDesc;

    private long _artifactId;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        ArtifactDescriptionPopup.Parameter content = orgParam as ArtifactDescriptionPopup.Parameter;
        // Without a matching parameter, the earlier artifact id stays in use. UpdateUI leaves the
        // labels unchanged when the config has no entry for the id.
        if (content != null)
        {
            _artifactId = content.artifactId;
        }
        UpdateUI();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    private void UpdateUI()
    {
        var artifactInfo = ConfigManager.inst.DB_Artifact.Get(_artifactId);
        if(artifactInfo == null)
        {
            return;
        }
        artifactName.text = artifactInfo.Name;
        artifactSpecificDesc.text = artifactInfo.GainMethodDescription;
    }

    public class Parameter : Popup.PopupParameter
    {
        public long artifactId;
    }
}
