using UI;

/// <summary>
/// The report of a scout the player sent: the scouted place's report mail, its subject as the
/// title and its text as the content.
/// </summary>
public class ScoutReportPopup : BaseReportPopup
{
    public UILabel contentLabel;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_scoute", null, false, false, string.Empty);
        title.text = maildata.subject;
        contentLabel.text = maildata.GetBodyString();
    }
}
