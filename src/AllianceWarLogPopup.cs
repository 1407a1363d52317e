/*
 * Lists alliance war logs held by the war manager. The first page loads when the popup is shown,
 * and more pages load as the user scrolls past the end. Slots are cloned from a template,
 * positioned by index and only ever added, with surplus slots hidden. A drag that ends pulled far
 * past the bounds sets a flag; when the scroll view later stops moving, the next page is requested
 * starting at the current log count. Load callbacks call RefreshPopup, which hides the wait icon
 * and refills the slots.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class AllianceWarLogPopup : Popup
{
    [Serializable]
    public class Panel
    {
        public const int MAX_SLOT_COUNT = 10;

        public Transform waitIcon;
        public UIButton BT_Close;

        public UIPanel panel;
        public UIScrollView scrollView;
        public GameObject wrapContent;
        public GameObject orgSlot;
        public List<AllianceWarLogSlot> slots = new List<AllianceWarLogSlot>();
    }

    /// <summary>
    /// Set in OnDestroy, so a first-load callback arriving after the popup is destroyed does
    /// nothing.
    /// </summary>
    private bool _flag = false;
    private bool shouldLoadMore = false;

    [SerializeField]
    private AllianceWarLogPopup.Panel panel;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        this.panel.scrollView.onStoppedMoving += new UIScrollView.OnDragNotification(OnStoppedMoving);
        panel.scrollView.onDragFinished += OnDragFinished;
        // Loads from start index 0. FirstRefresh also resets the clip offset and panel position so
        // the list starts at the top.
        PlayerData.inst.allianceWarManager.LoadLogs(0L, new Action(FirstRefresh));
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        // Removal with a new delegate instance works because delegate equality compares the target
        // and the method.
        this.panel.scrollView.onStoppedMoving -= new UIScrollView.OnDragNotification(OnStoppedMoving);
        panel.scrollView.onDragFinished -= OnDragFinished;
    }

    private void OnDestroy()
    {
        _flag = true;
    }

    public void FirstRefresh()
    {
        if (_flag)
        {
            return;
        }

        RefreshPopup();

        panel.panel.clipOffset = new Vector2(0f, 0f);
        // Puts the scrolled panel back at its starting place: zero clip offset and a local y of
        // -70.
        panel.panel.transform.localPosition = new Vector3(0f, -70f, 0f);
    }

    public void RefreshPopup()
    {
        // Skips the update while the popup is in a state earlier than Showing, for example when a
        // load completes after the popup was hidden.
        if (_state.currentState < StateType.Showing)
        {
            return;
        }
        panel.waitIcon.gameObject.SetActive(false);
        if (PlayerData.inst.allianceWarManager.logs.Count > panel.slots.Count)
        {
            var widget = panel.orgSlot.GetComponent<UIWidget>();
            for (int i = panel.slots.Count; i < PlayerData.inst.allianceWarManager.logs.Count; i++)
            {
                var go = NGUITools.AddChild(panel.wrapContent, panel.orgSlot);
                go.SetActive(true);
                // Stacks slots downward by the template's widget height: a height of 100 puts slot
                // 3 at y -300.
                go.transform.localPosition = new Vector3(0, -widget.height * i);
                panel.slots.Add(go.GetComponent<AllianceWarLogSlot>());
            }
        }

        for (int i = 0; i < PlayerData.inst.allianceWarManager.logs.Count; i++)
        {
            panel.slots[i].gameObject.SetActive(true);
            panel.slots[i].Setup(PlayerData.inst.allianceWarManager.logs[i]);
        }

        // Slots beyond the log count stay in the list but are hidden.
        for (int i = PlayerData.inst.allianceWarManager.logs.Count; i < panel.slots.Count; i++)
        {
            panel.slots[i].gameObject.SetActive(false);
        }
    }

    public void DragRefresh()
    {
        // Passes the current log count as the start, so the next load follows the logs already
        // held.
        PlayerData.inst.allianceWarManager.LoadLogs(PlayerData.inst.allianceWarManager.logs.Count, new Action(RefreshPopup));
        panel.waitIcon.gameObject.SetActive(true);
    }

    public void OnInitSlot(GameObject go, int wrapIndex, int realIndex)
    {
        // realIndex is used by its absolute value. Indices past the loaded logs leave the slot
        // unchanged.
        if (Mathf.Abs(realIndex) >= PlayerData.inst.allianceWarManager.logs.Count)
        {
            return;
        }
        var slot = go.GetComponent<AllianceWarLogSlot>();
        slot.Setup(PlayerData.inst.allianceWarManager.logs[Mathf.Abs(realIndex)]);
    }

    public void OnUpdateLog()
    {
        // Loads from the manager's lastLogIndex rather than from the current log count.
        PlayerData.inst.allianceWarManager.LoadLogs(PlayerData.inst.allianceWarManager.lastLogIndex, new Action(RefreshPopup));
        panel.waitIcon.gameObject.SetActive(true);
    }

    private void OnStoppedMoving()
    {
        if(shouldLoadMore)
        {
            // The flag is cleared before loading, so one overscroll triggers only one request.
            shouldLoadMore = false;
            DragRefresh();
        }
    }

    public void OnDragFinished()
    {
        var bounds = panel.scrollView.bounds;
        // Computes how far the content lies outside the panel's limits, then zeroes the axes the
        // view cannot move on.
        Vector3 vector = panel.scrollView.panel.CalculateConstrainOffset(bounds.min, bounds.max);

        if (!panel.scrollView.canMoveHorizontally)
        {
            vector.x = 0f;
        }
        if (!panel.scrollView.canMoveVertically)
        {
            vector.y = 0f;
        }

        // A y offset below -200 marks the drag as pulled far enough to load more. The load itself
        // waits for OnStoppedMoving.
        if(vector.y < -200)
        {
            shouldLoadMore = true;
        }
    }

    public void OnCloseButtonClick()
    {
        UI.UIManager.inst.ClosePopup(ID, null);
    }

    /// <summary>
    /// Unity calls Reset in the editor. It fills the panel references by looking up child paths.
    /// </summary>
    public void Reset()
    {
        var go = transform.Find("Background/Btn_WaitIcon").gameObject;
        panel.waitIcon = go.transform;

        go = transform.Find("Background/Btn_Close").gameObject;
        panel.BT_Close = go.GetComponent<UIButton>();

        go = transform.Find("Panel").gameObject;
        panel.panel = go.GetComponent<UIPanel>();
        panel.scrollView = go.GetComponent<UIScrollView>();
        go = transform.Find("Panel/UIWrap Content").gameObject;
        panel.wrapContent = go;
        go = transform.Find("Panel/SlotOrg").gameObject;
        panel.orgSlot = go;
    }
}
