/*
 * A PVE tile that loads a monster model asynchronously under m_RootTransform and keeps its sorting
 * layer current. When the model arrives, it gets a yaw of -90 or -180 chosen once per tile, its
 * first MonsterAnimEvent is reset, and the first MonsterVFX attack object is hidden. OnFinalize
 * tears down the model and any pending request, and CreateModel calls it before each new spawn.
 * SetSortingLayerID only flags a change; UpdateSortingLayer applies it to the cached skinned mesh
 * renderers once a model is loaded and no request is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVEMonsterTile : PVETile
{
    public Transform        m_RootTransform;
    private GameObject      m_Model;
    private SkinnedMeshRenderer[] m_SkinnedMeshRenderers;
    private PrefabSpawnRequestEx m_Request;
    private System.Action<GameObject, object> m_Callback;
    private object          m_UserData;
    /// <summary>
    /// Set by SetSortingLayerID and cleared once the layer has been written to the renderers or the
    /// tile is finalized.
    /// </summary>
    private bool            m_Changed;
    private float           m_Rotation;          
    /// <summary>
    /// Not reset in OnFinalize, so a reused tile keeps the yaw it picked first.
    /// </summary>
    private bool            m_InitRotation;
    private static readonly System.Random s_Random = new System.Random();

    private void InitRotationOnce()
    {
        if (!m_InitRotation)
        {
            m_InitRotation  = true;

            // Uses a generator shared by all tiles, leaving Unity's global Random untouched.
            float dice      = (float)s_Random.NextDouble();
            // Example: a draw of 0.42 gives -90 and 0.75 gives -180, so about 60% of tiles face
            // -90.
            m_Rotation      = (dice < 0.6f ? -90f : -180f);

        }
    }

    public override void OnInitialize()
    {
        base.OnInitialize();

        InitRotationOnce();
    }

    public override void OnFinalize()
    {
        base.OnFinalize();

        m_Changed = false;

        if (m_Model)
        {
            PrefabManagerEx.Instance.Destroy(m_Model);
            m_Model                 = null;
            m_SkinnedMeshRenderers  = null;
        }

        if (m_Request != null)
        {
            // Marks the pending spawn as cancelled and drops the reference, leaving
            // UpdateSortingLayer free to run again.
            m_Request.cancel = true;
            m_Request = null;
        }

        // If OnLoaded still runs after this, the cleared callback means the earlier caller is not
        // notified.
        m_Callback  = null;
        m_UserData  = null;
    }

	public void CreateModel(string type, System.Action<GameObject, object>callback = null, object data = null)
    {
        // OnFinalize clears m_Changed; saving and restoring it keeps a layer change flagged before
        // the reload, so it reaches the new model's renderers.
        bool changed = m_Changed;
        OnFinalize();
        m_Changed = changed;

        m_Callback = callback;
        m_UserData = data;

        // Registers the prefab path under the type key before spawning by that key.
        PrefabManagerEx.Instance.AddRouteMapping(type, ConfigWorldEncounter.GetMonsterPrefabPath(type));
        // While this request is set, UpdateSortingLayer leaves the flag pending.
        m_Request = PrefabManagerEx.Instance.SpawnAsync(type, m_RootTransform, OnLoaded);
    }

    private void OnLoaded(GameObject go, object userData)
    {
        m_Request = null;
        m_Model = go;

        // Reparents the model and resets its transform so it sits at the root with the chosen yaw.
        m_Model.transform.parent = m_RootTransform;
        m_Model.transform.localPosition = Vector3.zero;
        m_Model.transform.localRotation = Quaternion.Euler(0, m_Rotation, 0);
        m_Model.transform.localScale    = Vector3.one;
        m_SkinnedMeshRenderers          = m_Model.GetComponentsInChildren<SkinnedMeshRenderer>();

        UpdateMonsterAnimEvents();

        List<MonsterAnimEvent> animEvents = MonsterAnimEvents;

        if (animEvents.Count > 0)
        {
            // Only the first event component is reset, which returns it to idle and clears its
            // attackers.
            animEvents[0].Reset();
        }

        // Searches the whole tile, including inactive children, but hides only the first match's
        // Attack object.
        var vfxes = GetComponentsInChildren<MonsterVFX>(true);

        if (vfxes.Length > 0)
        {
            vfxes[0].Attack.SetActive(false);
        }

        // The callback fires at most once per CreateModel and is then cleared with its data.
        if (m_Callback != null)
        {
            m_Callback(go, m_UserData);
            m_Callback      = null;
            m_UserData      = null;
        }
    }

    protected override void UpdateSortingLayer()
    {
        base.UpdateSortingLayer();

        // Example: a layer set while loading leaves m_Changed true with m_Request non-null, so it
        // is skipped; after OnLoaded, the next call applies it.
        if (m_Request == null && m_Changed && m_Model)
        {
            m_Changed = false;

            // Update material's sorting layer IDs
            if (m_SkinnedMeshRenderers != null)
            {
                // Reads the layer ID once and writes it to every cached skinned mesh renderer.
                int sortingLayerID  = calculator.GetSortingLayerID();
                int count           = m_SkinnedMeshRenderers.Length;

                for (int index = 0; index < count; ++index)
                {
                    var skinnedMeshRenderer = m_SkinnedMeshRenderers[index];
                    skinnedMeshRenderer.sortingLayerID = sortingLayerID;
                }
            }
        }
    }

    public override void SetSortingLayerID(ISortingLayerCalculator calculator)
    {
        base.SetSortingLayerID(calculator);

        // Deferred: the renderers are updated on a later UpdateSortingLayer once the model is
        // ready.
        m_Changed = true;
    } 
}
