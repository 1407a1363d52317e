/*
 * Keeps a new-items marker in step with the item bag while the object is enabled. It subscribes to
 * OnNewItemChange on enable and unsubscribes on disable.
 */
using UnityEngine;

public class ItemCounTip : MonoBehaviour
{
    public GameObject newItem;
    public UILabel count;

    void Start()
    {
    }

    void OnEnable()
    {
        AddEventHandler();
    }

    void AddEventHandler()
    {
        ItemBag.Instance.OnNewItemChange += Refresh;
    }

    void RemoveEventHandler()
    {
        ItemBag.Instance.OnNewItemChange -= Refresh;
    }

    /// <summary>
    /// The marker is updated only once the engine is ready; the count label is cleared on every
    /// refresh.
    /// </summary>
    void Refresh()
    {
        if (GameEngine.IsReady())
        {
            NGUITools.SetActive(newItem, ItemBag.Instance.HadNewItems());
        }
        count.text = string.Empty;
    }

    void OnDisable()
    {
        RemoveEventHandler();
    }
}
