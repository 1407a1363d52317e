/// <summary>
/// A war report mail (battle, boss and other fight reports). Its report lies in the mail's data;
/// the report popups read it from there.
/// </summary>
public class WarMessage : AbstractMailEntry
{
}
