/*
 * Builds the target city of the cinematic. FeedData spawns a level-based city prefab
 * asynchronously and fills the alliance symbol and labels, OnTileAssetLoaded places the spawned
 * city, and Dispose either destroys it or cancels a spawn still pending.
 */
using UnityEngine;

public class AttackShowTargetCity : MonoBehaviour
{
    public PVPAllianceSymbol allianceSymbol;
    public TextMesh levelLabel;
    public TextMesh nameLabel;
    private PrefabSpawnRequestEx _request;
    private GameObject _userCity;

    public void FeedData(AttackShowPara para)
    {
        // Level maps to prefab index level-1, clamped to the array: level 1 gives 0, level 0 or
        // less gives 0, and a level past the end gives the last prefab.
        int clamp_level = Mathf.Min(Mathf.Max(0, para.targetLevel - 1), MapUtils.CityPrefabNames.Length - 1);
        _request = PrefabManagerEx.Instance.SpawnAsync(MapUtils.CityPrefabNames[clamp_level], transform, OnTileAssetLoaded);
        if (para.targetAllianceCode == -1)
        {
            allianceSymbol.gameObject.SetActive(false);
        }
        else
        {
            allianceSymbol.gameObject.SetActive(true);
            allianceSymbol.SetSymbols(para.targetAllianceCode);
        }
        levelLabel.text = para.targetLevel.ToString();
        nameLabel.text = para.targetName;
    }

    void OnTileAssetLoaded(GameObject go, object userData)
    {
        _request = null;
        if ((bool)go)
        {
            _userCity = go;
            go.transform.localPosition = new Vector3(0, 90, 0);
            go.transform.localScale = Vector3.one;

            Utils.SetLayer(go, LayerMask.NameToLayer("Actor"));
            var renders = go.GetComponentsInChildren<SpriteRenderer>();
            foreach (var r in renders)
            {
                r.sortingOrder += 5;
            }
        }
    }

    public void Dispose()
    {
        // _request is nulled on load, so a null request means the spawn finished and the city is
        // destroyed; otherwise the pending spawn is cancelled.
        if (_request == null)
        {
            PrefabManagerEx.Instance.Destroy(_userCity);
        }
        else
        {
            _request.cancel = true;
            _request = null;
        }
    }
}
