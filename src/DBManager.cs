/// <summary>
/// DB.DBManager under the global name, for the files that call DBManager without a using DB
/// directive; DBManager.inst is the one DB.DBManager.
/// </summary>
public sealed class DBManager : DB.DBManager
{
    private DBManager()
    {
    }
}
