using UnityEngine;

/// <summary>
/// Puts the renderers of its GameObject on a sorting layer and at a sorting order; the layer can be
/// changed at run time (sortingLayer), the order is the one set on the component.
/// </summary>
public class SortingOrderModifier : MonoBehaviour
{
    public string m_SortingLayer = "Default";
    public int m_SortingOrder;

    public string sortingLayer
    {
        get { return m_SortingLayer; }
        set
        {
            m_SortingLayer = value;
            Apply();
        }
    }

    private void Start()
    {
        Apply();
    }

    private void Apply()
    {
        Renderer[] renderers = GetComponents<Renderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].sortingLayerName = m_SortingLayer;
            renderers[i].sortingOrder = m_SortingOrder;
        }
    }
}
