/*
 * Holds a spawned bird model; when the component is disabled, it hands the model to the prefab
 * manager for destruction and resets the timer to zero.
 */
using UnityEngine;

public class FlightSystem : MonoBehaviour 
{
    public  GameObject  m_BirdPrefab;
    private GameObject  m_BirdInstance;
    private float       m_Timer = 0.0f;

    void OnDisable()
    {
        DestroyModel();

        m_Timer = 0.0f;
    }

    private void DestroyModel()
    {
        if (m_BirdInstance == null)
        {
            return;
        }

        // If the manager is no longer alive, nothing is destroyed and the reference stays set.
        if (PrefabManagerEx.IsAlive)
        {
            PrefabManagerEx.Instance.Destroy(m_BirdInstance);
            m_BirdInstance = null;
        }
    }
}
