/*
 * Draws the player's dragon for a march screen in one of three layouts: no dragon, dragon at home,
 * or dragon away on a march. An active phantom replaces the marching layout and stays selectable.
 * Refresh is the main entry point, and JustShow is a lighter variant that ignores marching and the
 * phantom. While a phantom is shown, OnSecond is hooked to Oscillator's secondEvent to count down
 * its time. The hook is removed on every Refresh, on expiry and in OnDestroy. Clicking the checker
 * toggles isSelected and reports it through onDragonSelectedChanged, unless LockSelected has been
 * called.
 */
using System;
using I2.Loc;
using UI;
using UnityEngine;

public class DragonSlider : MonoBehaviour
{
    public enum DragonState
    {
        notBirth,
        inCity,
        marching,
    }

    [Serializable]
    public class Panel
    {
        public Transform noDragonContainer;
        public Transform inCityContainer;
        public Transform marchingContainer;
        public Transform phantomContainer;
        public DragonUIInfo dragonInfo;
        public DragonUIInfo marchingDragonInfo;
        public DragonUIInfo phantomDragonInfo;
        public UILabel dragonPower;
        public UILabel dragonPhantomPower;
        public Transform dragonChecker;
        public UIButton BT_Checker;
        public UIButton buttonSummon;
        public UILabel labelPhantomLeftTime;
    }
    [SerializeField]
    private Panel panel;

    /// <summary>
    /// Set by JustShow and Refresh; it stays marching while the phantom layout is shown.
    /// </summary>
    public DragonState state { get; private set; }

    public Action<bool> onDragonSelectedChanged;

    /// <summary>
    /// Kept by Refresh so that the per-second tick can redraw with the same type after the phantom
    /// expires.
    /// </summary>
    private string dragonInfoType;

    private bool _isSelected;
    public bool isSelected
    {
        get { return _isSelected; }
        set
        {
            _isSelected = value;
            // The checker mark's visibility always mirrors the stored flag.
            panel.dragonChecker.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Once LockSelected sets this, nothing in the class clears it.
    /// </summary>
    private bool _lock;

    /// <summary>
    /// Never looks at MarchId, so a marching dragon is drawn in the home layout with the checker
    /// shown and enabled. An empty or null dragonInfoType falls back to DragonUIInfo.JustShow
    /// instead of SetDragon.
    /// </summary>
    public void JustShow(string dragonInfoType = null)
    {
        DB.DragonData dragonData = PlayerData.inst.dragonData;
        panel.noDragonContainer.gameObject.SetActive(false);
        panel.inCityContainer.gameObject.SetActive(false);
        panel.marchingContainer.gameObject.SetActive(false);
        panel.BT_Checker.gameObject.SetActive(true);
        if (dragonData == null)
        {
            state = DragonState.notBirth;
            panel.noDragonContainer.gameObject.SetActive(true);
        }
        else
        {
            state = DragonState.inCity;
            panel.inCityContainer.gameObject.SetActive(true);
            panel.dragonPower.text = string.Format("{0} : {1}", ScriptLocalization.Get("march_dragon_power_name", true), Utils.FormatThousands(PlayerData.inst.userData.dragon_power.ToString()));
            panel.BT_Checker.isEnabled = true;
            if (!string.IsNullOrEmpty(dragonInfoType))
            {
                panel.dragonInfo.SetDragon(dragonData.Uid, dragonInfoType, (int)dragonData.tendency, dragonData.Level, 0L);
            }
            else
            {
                panel.dragonInfo.JustShow(dragonData.Uid);
            }
        }
    }

    public void Refresh(string dragonInfoType, bool forcedSelected = false)
    {
        this.dragonInfoType = dragonInfoType;
        // Unsubscribing first keeps repeated Refresh calls from stacking OnSecond handlers.
        // Removing a handler that is not subscribed does nothing.
        Oscillator.Instance.secondEvent -= OnSecond;
        DB.DragonData dragonData = PlayerData.inst.dragonData;
        panel.noDragonContainer.gameObject.SetActive(false);
        panel.inCityContainer.gameObject.SetActive(false);
        panel.marchingContainer.gameObject.SetActive(false);
        panel.phantomContainer.gameObject.SetActive(false);
        if (dragonData == null)
        {
            state = DragonState.notBirth;
            panel.noDragonContainer.gameObject.SetActive(true);
            panel.BT_Checker.gameObject.SetActive(false);
        }
        else if (dragonData.MarchId != 0 && !forcedSelected)
        {
            state = DragonState.marching;
            // While a phantom has time left, its container and live countdown replace the marching
            // layout, and the checker stays visible. Otherwise the marching dragon cannot be
            // selected.
            if (DragonPhantomUtils.GetPhantomLeftTime() > 0)
            {
                panel.dragonPhantomPower.text = string.Format("{0} : {1}", ScriptLocalization.Get("dragon_shadow_power_subtitle", true), Utils.FormatThousands(PlayerData.inst.userData.dragon_power.ToString()));
                panel.phantomContainer.gameObject.SetActive(true);
                panel.phantomDragonInfo.SetDragon(dragonData.Uid, dragonInfoType, (int)dragonData.tendency, dragonData.Level, DragonPhantomUtils.GetPhantomEndTime());
                panel.labelPhantomLeftTime.text = Utils.FormatTime1(DragonPhantomUtils.GetPhantomLeftTime());
                Oscillator.Instance.secondEvent += OnSecond;
                panel.BT_Checker.gameObject.SetActive(true);
            }
            else
            {
                panel.marchingContainer.gameObject.SetActive(true);
                panel.marchingDragonInfo.SetDragon(dragonData.Uid, dragonInfoType, (int)dragonData.tendency, dragonData.Level, 0L);
                panel.BT_Checker.gameObject.SetActive(false);
            }
        }
        else
        {
            state = DragonState.inCity;
            panel.inCityContainer.gameObject.SetActive(true);
            panel.dragonPower.text = string.Format("{0} : {1}", ScriptLocalization.Get("march_dragon_power_name", true), Utils.FormatThousands(PlayerData.inst.userData.dragon_power.ToString()));
            panel.dragonInfo.SetDragon(dragonData.Uid, dragonInfoType, (int)dragonData.tendency, dragonData.Level, 0L);
            panel.BT_Checker.gameObject.SetActive(true);
            // In DragonKnight mode the checker is shown but disabled.
            if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.DragonKnight)
            {
                panel.BT_Checker.isEnabled = true;
            }
            else
            {
                panel.BT_Checker.isEnabled = false;
            }
        }

        // Summon is offered only when a phantom is available and none is currently running.
        bool canSummon = DragonPhantomUtils.CheckPhantomAvailable() && DragonPhantomUtils.GetPhantomLeftTime() <= 0;
        panel.buttonSummon.gameObject.SetActive(canSummon);
        if (canSummon)
        {
            // Assigning onClick with = replaces the previous handler, so repeated refreshes do not
            // add extra clicks.
            UIEventListener.Get(panel.buttonSummon.gameObject).onClick = (go) =>
            {
                OperationTrace.TraceClick(ClickArea.SummonDragonPhantom_March);

                UIManager.inst.OpenDlg("Dragon/DragonPhantomListDlg",
                    new UI.Dialog.DialogParameter(), true, true, true);
            };
        }
    }

    void OnDestroy()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    void OnSecond(int second)
    {
        // Each tick recomputes the remaining time rather than counting down locally.
        long leftTime = DragonPhantomUtils.GetPhantomLeftTime();
        if (leftTime > 0)
        {
            panel.labelPhantomLeftTime.text = Utils.FormatTime1(leftTime);
        }
        else
        {
            // At expiry the handler unhooks itself and then redraws. Refresh runs with
            // forcedSelected false, so a marching dragon falls back to the plain marching layout.
            Oscillator.Instance.secondEvent -= OnSecond;
            Refresh(dragonInfoType);
        }
    }

    public void LockSelected()
    {
        _lock = true;
    }

    public void OnDragonSelectedClick()
    {
        if (_lock)
            return;

        // The toggled value goes through the isSelected setter, so the checker mark updates before
        // listeners are told.
        isSelected = !isSelected;
        if (onDragonSelectedChanged != null)
        {
            onDragonSelectedChanged(isSelected);
        }
    }

    void OnDragonPhantomExpire()
    {
        Refresh(dragonInfoType);
    }

    /// <summary>
    /// Binds the panel fields by child path names and wires the checker button to
    /// OnDragonSelectedClick, clearing any earlier listeners first. The phantom and summon fields
    /// are not bound here.
    /// </summary>
    public void Reset()
    {
        GameObject t = transform.Find("NoDragonContainer").gameObject;
        panel.noDragonContainer = t.transform;
        t = transform.Find("InCtiyDragonContainer").gameObject;
        panel.inCityContainer = t.transform;
        t = transform.Find("MarchingDragonContainer").gameObject;
        panel.marchingContainer = t.transform;
        t = transform.Find("InCtiyDragonContainer/Dragon").gameObject;
        panel.dragonInfo = t.GetComponent<DragonUIInfo>();
        t = transform.Find("MarchingDragonContainer/Dragon").gameObject;
        panel.marchingDragonInfo = t.GetComponent<DragonUIInfo>();
        t = transform.Find("InCtiyDragonContainer/DragonPower").gameObject;
        panel.dragonPower = t.GetComponent<UILabel>();
        t = transform.Find("InCtiyDragonContainer/DragonCheckBox").gameObject;
        panel.BT_Checker = t.GetComponent<UIButton>();
        panel.BT_Checker.onClick.Clear();
        panel.BT_Checker.onClick.Add(new EventDelegate(OnDragonSelectedClick));
        t = transform.Find("InCtiyDragonContainer/DragonCheckBox/DragonChecker").gameObject;
        panel.dragonChecker = t.transform;
        panel.dragonChecker.gameObject.SetActive(false);
    }
}
