/// <summary>
/// Condition object that fills itself from a source passed to Parse.
/// </summary>
public interface IABCondition
{
    void Parse(object source);
}
