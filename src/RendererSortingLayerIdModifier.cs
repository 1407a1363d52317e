using UnityEngine;

/// <summary>
/// Puts every renderer under its object (particles, meshes, sprites) on one sorting layer, so an
/// effect is drawn with the tile it belongs to. Setting SortingLayerName applies it at once; the
/// layer set in the prefab is applied when the object starts.
/// </summary>
public class RendererSortingLayerIdModifier : MonoBehaviour
{
    [SerializeField] private string _sortingLayerName = "Default";

    public string SortingLayerName
    {
        get { return _sortingLayerName; }
        set
        {
            _sortingLayerName = value;
            Apply();
        }
    }

    private void Start()
    {
        Apply();
    }

    private void Apply()
    {
        int layerId = SortingLayer.NameToID(_sortingLayerName);
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
        {
            renderer.sortingLayerName = _sortingLayerName;
            renderer.sortingLayerID = layerId;
        }
    }
}
