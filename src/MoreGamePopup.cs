/*
 * Lists recommended games in a scrollable popup and reacts when one is tapped. When the popup
 * opens, MoreGamePopup clones its item prefab once per entry returned by the game config, feeds
 * each clone its GameStaticInfo and keeps the clones in _totals. On close it calls Dispose on each
 * clone so its loaded image is released, then empties the list. A tapped GameItemRenderer reports
 * the game's name, link and channel as an analytics event before opening the link.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class GameItemRenderer : MonoBehaviour
{
    /// <summary>
    /// One key/value pair of the analytics payload; the default key is replaced before each use.
    /// </summary>
    public class BIStep
    {
        public string key = "loading_step";
        public string value;
    }
    /// <summary>
    /// Serialized to JSON with the three pairs under the field names d_c1, d_c2 and d_c3.
    /// </summary>
    public class BIDataFormat
    {
        public BIStep d_c1;
        public BIStep d_c2;
        public BIStep d_c3;
    }

    public UITexture _image;
    public UILabel _name;
    public UILabel _desc;
    public UIButton _button;

    private GameStaticInfo _data;

    public void SetData(GameStaticInfo info)
    {
        _data = info;
       BuilderFactory.Instance.Build(_image, _data.ImagePath, null, true, true, true, string.Empty);
       _name.text = _data.LocalName;
       _desc.text = _data.LocalDesc;
    }

    /// <summary>
    /// Frees the image that SetData requested through BuilderFactory for _image.
    /// </summary>
    public void Dispose()
    {
        BuilderFactory.Instance.Release(_image);
    }

    public void OnClickHandler()
    {
        string channel = CustomDefine.GetSeverChannel();
        string channelValue = string.Empty;
        // An empty or null server channel is reported as a fixed default channel name.
        if (string.IsNullOrEmpty(channel))
        {
            channelValue = "koa_global";
        }
        else
        {
            channelValue = channel;
        }

        BIStep key1 = new BIStep();
        key1.value = _data.Name;
        key1.key = "name";
        BIStep key2 = new BIStep();
        key2.value = _data.Link;
        key2.key = "link";
        BIStep key3 = new BIStep();
        key3.value = channelValue;
        key3.key = "channel";

        BIDataFormat data = new BIDataFormat();
        data.d_c1 = key1;
        data.d_c2 = key2;
        data.d_c3 = key3;
        string json = Utils.Object2Json(data);
        NetWorkDetector.Instance.PushBI("goto_recommend_game", json);

        Application.OpenURL(_data.Link);
    }
}

public class MoreGamePopup : Popup 
{
    public UILabel title;
    public GameItemRenderer itemPrefab;
    public UIGrid grid;
    public UIScrollView scroollView;

    private List<GameItemRenderer> _totals = new List<GameItemRenderer>();

    public void OnCloseButtonClick()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        UpdateUI();
    }
    
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
	    
        for (int i = 0; i < _totals.Count; i++)
        {
            _totals[i].Dispose();
        }
        _totals.Clear();
    }

    private void UpdateUI()
    {
        List<GameStaticInfo> currentData = ConfigManager.inst.DB_MoreGame.GetCurrentData();
        if (currentData != null && currentData.Count > 0)
        {
            for (int i = 0; i < currentData.Count; i++)
            {
                GameItemRenderer temp = GetItem();
                temp.SetData(currentData[i]);
            }
        }
        
        // repositionNow marks the grid for layout before the immediate Reposition, and the scroll
        // view is then reset to match the rebuilt content.
        grid.repositionNow = true;
        grid.Reposition();
        scroollView.ResetPosition();
    }

    private GameItemRenderer GetItem()
    {
        GameObject clone = Utils.DuplicateGOB(itemPrefab.gameObject, grid.transform);
	    clone.SetActive(true);
	    GameItemRenderer item = clone.GetComponent<GameItemRenderer>();
        _totals.Add(item);
        return item;
    }
}
