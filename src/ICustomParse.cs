/// <summary>
/// Object that fills itself from content passed to Parse.
/// </summary>
public interface ICustomParse
{
    void Parse(object conent);
}
