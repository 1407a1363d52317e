/*
 * Lists the kingdoms in the invasion event, with an overall countdown. OnOpen takes the activity
 * data, builds one row per kingdom under the grid, subscribes to the per-second tick and shows the
 * remaining time at once. Each tick then redraws the countdown until it reaches zero. OnClose
 * unsubscribes the popup and every row, then empties the row list.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using UI;

public class KingdomWarPopup : Popup
{
    public UILabel title;
    public UIGrid grid;
    public UIScrollView scroll;
    public UILabel remainTime;
    public KingdomItemRenderer itemPrefab;
    public UILabel timeLabel;
    public UITexture bg;

    KingdomWarActivityData _data;
    List<KingdomItemRenderer> _items = new List<KingdomItemRenderer>();

    public class Parameter : Popup.PopupParameter
    {
        public KingdomWarActivityData data;
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        KingdomWarPopup.Parameter popParam = orgParam as KingdomWarPopup.Parameter;
        // The parameter must be a KingdomWarPopup.Parameter carrying data; any other parameter
        // fails here.
        _data = popParam.data;

        BuilderFactory.Instance.HandyBuild(bg, "Texture/GUI_Textures/avalon_state_top_banner", null);
        title.text = ScriptLocalization.Get("throne_invasion_title", true);


        UpdateUI();
        Oscillator.Instance.secondEvent -= Process;
        Oscillator.Instance.secondEvent += Process;
        // Called once right away so the label is filled before the first tick arrives.
        RefreshTime();
    }

    void UpdateUI()
    {
        string timeKey = "throne_invasion_kingdoms_change_time";
        // Outside the war phase the heading reads as a start countdown rather than a kingdom
        // change countdown.
        if (!_data.IsInWar)
        {
            timeKey = "throne_invasion_starts_in_time";
        }
        timeLabel.text = ScriptLocalization.Get(timeKey, true);
        List<KingdomWarActivityData.KingdomInfo> datas = _data.Datas;
        // Rows are appended rather than reused, so each call adds one new row per kingdom to the
        // grid.
        for (int i = 0; i < datas.Count; ++i)
        {
            KingdomWarActivityData.KingdomInfo info = datas[i];
            KingdomItemRenderer item = GetItem();
            item.SetData(info);
            _items.Add(item);
        }
        grid.Reposition();
        scroll.ResetPosition();
    }

    KingdomItemRenderer GetItem()
    {
        GameObject go = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject);
        KingdomItemRenderer item = go.GetComponent<KingdomItemRenderer>();
        NGUITools.SetActive(go, true);
        return item;
    }

    void RefreshTime()
    {
        long time = _data.RemainTime;
        remainTime.text = Utils.FormatTime(time, true, false, true);
        // At zero or below the popup stops listening, and the last formatted value stays on
        // screen.
        if (time <= 0)
        {
            if (Oscillator.IsAvailable)
            {
                Oscillator.Instance.secondEvent -= Process;
            }
        }
    }

    void Process(int time)
    {
        RefreshTime();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= Process;
        }
        // Each row removes its own tick handler before the list is emptied.
        for (int i = 0; i < _items.Count; ++i)
        {
            _items[i].Clear();
        }
        BuilderFactory.Instance.Release(bg);
        _items.Clear();
    }
}
