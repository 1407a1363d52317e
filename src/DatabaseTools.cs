/// <summary>
/// The same helpers as DB.DatabaseTools under the global name, for the files that call them as
/// DatabaseTools without a using DB directive.
/// </summary>
public sealed class DatabaseTools : DB.DatabaseTools
{
    private DatabaseTools()
    {
    }
}
