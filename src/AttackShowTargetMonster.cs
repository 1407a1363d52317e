/*
 * Shows a monster target's name from a MerlinTowerAttackShowPara. Its load callback places a
 * spawned object 90 units up with raised sorting orders, and Dispose destroys that object or
 * cancels a pending request.
 */
using UnityEngine;

public class AttackShowTargetMonster : MonoBehaviour
{
    public TextMesh nameLabel;
    public GameObject monsterNode;
    private PrefabSpawnRequestEx _request;
    private GameObject _userCity;

    public void FeedData(MerlinTowerAttackShowPara para)
    {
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
        // A null request means nothing is pending, so the stored object is destroyed.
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
