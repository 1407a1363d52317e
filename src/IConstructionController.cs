/// <summary>
/// Construction UI that is driven by tile data, can be reset, and takes a sorting layer.
/// </summary>
public interface IConstructionController
{
    void UpdateUI(TileData tile);

    void Reset();

    void SetSortingLayerID(int sortingLayerID);
}
