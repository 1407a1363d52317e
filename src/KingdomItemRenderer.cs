/*
 * One row in the kingdom invasion list. It shows a kingdom name and a countdown that the
 * oscillator's per-second tick redraws, and it can move the map to a fixed tile in that kingdom.
 * Rows drop their tick subscription in Clear, which both OnDisable and the owning popup call.
 */
using UnityEngine;
using UI;

public class KingdomItemRenderer : MonoBehaviour
{
    public UILabel kindomName;
    public UILabel remainTime;
    public UILabel status;
    int _time = 0;
    KingdomWarActivityData.KingdomInfo _info;

    public void SetData(KingdomWarActivityData.KingdomInfo info)
    {
        _info = info;
        kindomName.text = _info.KingdomName;
        remainTime.text = _info.GetContent();
        // Removing before adding keeps a reused row from being subscribed twice.
        Oscillator.Instance.secondEvent -= Process;
        Oscillator.Instance.secondEvent += Process;
    }

    public void SetData(string name,int time ,string statusCode)
    {
        kindomName.text = name;
        _time = time;
        remainTime.text = Utils.FormatTime(time, true, false, true);
        // Status codes other than these two leave the visibility of both labels unchanged.
        switch (statusCode)
        {
            case "unOpen":
                NGUITools.SetActive(remainTime.gameObject, true);
                NGUITools.SetActive(status.gameObject, false);
                break;
            case "fighting":
                NGUITools.SetActive(remainTime.gameObject, false);
                NGUITools.SetActive(status.gameObject, true);
                break;
        }

        // With no time left the label is set once and never ticks.
        if (_time > 0)
        {
            Oscillator.Instance.secondEvent -= Process;
            Oscillator.Instance.secondEvent += Process;
        }
    }

    public void OnGotoBtnPressed()
    {
        // A row filled only through the name-and-time overload has no _info and ignores the press.
        if (_info != null)
        {
            UIManager.inst.CloseAllPopup();
            LPTile tile = new LPTile();
            tile.k = _info.KingdomId;
            tile.x = 640;
            tile.y = 1274;
            LinkerHub.Instance.LHGotoTile(tile);
        }
    }

    void OnDisable()
    {
        // Skips unsubscribing once the game engine is no longer available.
        if (GameEngine.IsAvailable)
        {
            Clear();
        }
    }

    public void Clear()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= Process;
        }
    }

    void Process(int time)
    {
        if (_info != null)
        {
            remainTime.text = _info.GetContent();
        }
        else
        {
            if (_time > 0)
            {
                _time--;
            }
            remainTime.text = Utils.FormatTime(_time, true, false, true);
        }
    }
}
