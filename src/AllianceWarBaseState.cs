/*
 * Common base for the alliance war screens: a screen is shown either at once from data it was
 * given or only after a fresh activity-info request, and while shown it redraws through UpdateUI
 * on every Oscillator second tick. The manager must call SetAllianceWarData and SetStateManager
 * before Show, because UpdateUI reads allianceWarData and the request callback reports back
 * through stateManager.
 */
using UnityEngine;
using System.Collections;

public abstract class AllianceWarBaseState : MonoBehaviour{

	public const string INSTRUCTION = "alliance_warfare_event_description";
    public UILabel state;
    public UILabel instruction;
    protected AllianceWarActivityData allianceWarData;
    private AllianceWarStateManager stateManager;
    /// <summary>
    /// Remembers Show's flag so the request callback knows whether it still has to activate and
    /// draw this screen.
    /// </summary>
    private bool needRequestData = false;
	public virtual void Show(bool requestData = false)
    {
        needRequestData = requestData;
        // With a request, activation waits for the reply: Init runs only inside
        // OnRequestDataCallback.
        if (requestData)
        {
            RequestData();
        }
        else
        {
            Init();
        }
        AddEventHandler();
    }
    private void Init()
    {
        gameObject.SetActive(true);
        UpdateUI();
    }
    public virtual void Hide()
    {
        gameObject.SetActive(false);
        RemoveEventHandler();
    }
    public abstract void UpdateUI();

    public void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += Process;
    }

    public void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= Process;
    }

    public void Process(int time = 0)
    {
        UpdateUI();
    }
    public void RequestData(bool blockScreen = true)
    {
        RequestData(OnRequestDataCallback, blockScreen);
    }

    public void SetStateManager(AllianceWarStateManager manager)
    {
        this.stateManager = manager;
    }

    public void SetAllianceWarData(AllianceWarActivityData data)
    {
        this.allianceWarData = data;
    }

    public virtual void RefreshDataAfterReqeustCallback() { }
    private void RequestData( System.Action<bool, object> callback,  bool blockScreen = true)
    {
        Hashtable hashtable = null;
        MessageHub.inst.GetPortByAction("AC:getActivityInfo").SendRequest(hashtable, delegate (bool ret, object data)
        {
            // A failed request calls nothing back, so a screen waiting on it is never activated.
            if (ret && null != callback)
            {
                callback(ret, data);
            }
        }, blockScreen);
    }
    private void OnRequestDataCallback( bool ret, object data )
    {
        if (ret)
        {
            ActivityManager.Intance.allianceWar.Decode(data as System.Collections.Hashtable);
            // The reply is decoded into the shared ActivityManager object, then this screen and
            // the manager are both pointed at it, so the manager's per-second polling sees the new
            // phase.
            allianceWarData = ActivityManager.Intance.allianceWar;
            stateManager.UpdateData(allianceWarData);
            if (needRequestData)
            {
                Init();
                RefreshDataAfterReqeustCallback();
            }
        }
    }
}
