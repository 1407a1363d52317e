/// <summary>
/// Marks the data a ComponentRenderBase is fed with.
/// </summary>
public interface IComponentData
{
}
