/// <summary>
/// Supplies a sorting layer as both an ID and a name.
/// </summary>
public interface ISortingLayerCalculator
{
    int GetSortingLayerID();

    string GetSortingLayerName();
}
