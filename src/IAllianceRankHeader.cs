/// <summary>
/// Alliance rank header fed alliance data, a title, an expand flag and a change callback.
/// </summary>
public interface IAllianceRankHeader : IOnlineUpdateable
{
    void SetData(DB.AllianceData allianceData, int title, bool expand, System.Action onChanged);

    void SetNominate(bool nominate);
}
