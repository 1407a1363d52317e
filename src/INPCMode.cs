/// <summary>
/// NPC mode fed an untyped parameter through SeedData.
/// </summary>
public interface INPCMode
{
    void SeedData(object param);
}
