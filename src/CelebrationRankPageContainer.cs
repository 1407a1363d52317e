using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One page of the celebration contribution ranking (this week or all time). Show asks the server
/// for the ranking of its type and lists the members in order, one row each: place, name, score
/// (labels "Rank", "Name" and "Score" of the row prefab). Hide drops the rows.
/// </summary>
public class CelebrationRankPageContainer : MonoBehaviour
{
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private GameObject _objEmpty;

    private List<GameObject> _rows = new List<GameObject>();
    private GameObjectPool _itemPool = new GameObjectPool();
    private bool _shown;

    public void Show(RankType type)
    {
        _shown = true;
        NGUITools.SetActive(gameObject, true);
        ClearData();
        ValhallaPayload.Instance.SendGetCelebrationRankRequest((ret, data) =>
        {
            // A reply that comes after the page was hidden or destroyed draws nothing.
            if (this != null && _shown)
                UpdateUI();
        }, (int)type);
    }

    public void Hide()
    {
        _shown = false;
        ClearData();
        NGUITools.SetActive(gameObject, false);
    }

    private void UpdateUI()
    {
        ClearData();
        List<CelebrationRankData> list = ValhallaPayload.Instance.CelebrationDataList;
        _itemPool.Initialize(_itemPrefab, _grid.gameObject);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = _itemPool.AddChild(_grid.gameObject);
            go.SetActive(true);
            SetLabel(go, "Rank", (i + 1).ToString());
            SetLabel(go, "Name", list[i].name);
            SetLabel(go, "Score", Utils.FormatThousands(list[i].score.ToString()));
            _rows.Add(go);
        }
        if (_objEmpty != null)
            NGUITools.SetActive(_objEmpty, list.Count == 0);
        _grid.repositionNow = true;
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    private static void SetLabel(GameObject row, string name, string text)
    {
        Transform child = row.transform.Find(name);
        UILabel label = child != null ? child.GetComponent<UILabel>() : null;
        if (label != null)
            label.text = text;
    }

    private void ClearData()
    {
        for (int i = 0; i < _rows.Count; i++)
        {
            _rows[i].SetActive(false);
            _itemPool.Release(_rows[i]);
        }
        _rows.Clear();
        _itemPool.Clear();
    }
}
