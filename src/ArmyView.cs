using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A march shown as an army: one troop model for each kind of unit in the march, side by side
/// across the direction of march.
/// </summary>
public class ArmyView : MarchView
{
    private const string TROOP_PREFAB_PATH = "Prefab/Kingdom/Troops/";
    private const string ATTACK_STATE = "attack";

    /// <summary>
    /// Distance between the models of two unit kinds.
    /// </summary>
    public float troopSpacing = 1f;

    private readonly List<GameObject> _troopModels = new List<GameObject>();

    public override void Setup(MarchViewControler.Data data, bool immediately, Action callback)
    {
        ClearTroops();
        _data = data;

        if (data.troops != null && data.troops.troops != null)
        {
            int index = 0;
            foreach (KeyValuePair<string, Unit> pair in data.troops.troops)
            {
                GameObject prefab = AssetManager.Instance.HandyLoad(TROOP_PREFAB_PATH + pair.Value.Class, typeof(GameObject)) as GameObject;
                if (prefab == null)
                    continue;
                GameObject model = UnityEngine.Object.Instantiate(prefab) as GameObject;
                model.transform.parent = transform;
                // Spread the kinds evenly around the centre line.
                float offset = (index - (data.troops.troops.Count - 1) * 0.5f) * troopSpacing;
                model.transform.localPosition = new Vector3(offset, 0f, 0f);
                model.transform.localRotation = Quaternion.identity;
                _troopModels.Add(model);
                index++;
            }
        }

        if (callback != null)
            callback();
    }

    public override void Action(int action, Vector3 deltaPos, float radius)
    {
        Rotate(deltaPos);
        for (int i = 0; i < _troopModels.Count; i++)
        {
            foreach (Animator animator in _troopModels[i].GetComponentsInChildren<Animator>())
                animator.CrossFadeInFixedTime(ATTACK_STATE, 0.1f);
        }
    }

    public override void Dispose()
    {
        ClearTroops();
        base.Dispose();
    }

    private void ClearTroops()
    {
        for (int i = 0; i < _troopModels.Count; i++)
        {
            if (_troopModels[i] != null)
                UnityEngine.Object.Destroy(_troopModels[i]);
        }
        _troopModels.Clear();
    }
}
