using UnityEngine;

/// <summary>
/// Shows the model of a map tile's monster in a dialog. InitializeCharacter replaces any model
/// shown before with the one of the given tile, on this object's layer.
/// </summary>
public class PVEMonsterPreview : MonoBehaviour
{
    public Transform modelRoot;

    private GameObject _model;

    public void InitializeCharacter(TileData tile)
    {
        if (_model != null)
        {
            Destroy(_model);
            _model = null;
        }

        string type = GetMonsterType(tile);
        if (string.IsNullOrEmpty(type))
            return;

        GameObject prefab = AssetManager.Instance.HandyLoad(ConfigWorldEncounter.GetMonsterPrefabPath(type)) as GameObject;
        if (prefab == null)
            return;

        _model = Instantiate(prefab) as GameObject;
        Transform root = modelRoot != null ? modelRoot : transform;
        _model.transform.parent = root;
        _model.transform.localPosition = Vector3.zero;
        _model.transform.localRotation = Quaternion.identity;
        _model.transform.localScale = Vector3.one;
        NGUITools.SetLayer(_model, gameObject.layer);
    }

    /// <summary>
    /// The monster type of the tile's kingdom boss; null when the tile holds none.
    /// </summary>
    private static string GetMonsterType(TileData tile)
    {
        if (tile == null)
            return null;
        DB.KingdomBossData boss = tile.KingdomBossData;
        if (boss == null)
            return null;
        KingdomBossStaticInfo info = ConfigManager.inst.DB_KingdomBoss.GetItem(boss.configId);
        return info != null ? info.model : null;
    }
}
