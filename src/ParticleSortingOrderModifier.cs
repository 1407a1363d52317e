using UnityEngine;

/// <summary>
/// Puts every renderer of an effect (its particles included) on one sorting layer, so the effect
/// draws above or below the map's other layers.
/// </summary>
public class ParticleSortingOrderModifier : MonoBehaviour
{
    public string m_SortingLayerName = "Default";

    public string SortingLayerName
    {
        get { return m_SortingLayerName; }
        set
        {
            m_SortingLayerName = value;
            Apply();
        }
    }

    private void Start()
    {
        Apply();
    }

    private void Apply()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
            renderers[i].sortingLayerName = m_SortingLayerName;
    }
}
