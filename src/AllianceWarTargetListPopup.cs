/*
 * Lists war targets by user id, with one slot per id cloned from a hidden template. Ids arrive in
 * the open parameter or through a direct call to Fresh. Slots are reused and extras are hidden,
 * and then the table and scroll view are laid out again.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class AllianceWarTargetListPopup : Popup
{
    public new class Param : UI.Popup.PopupParameter
    {
        public List<long> uids;
    }

    [Serializable]
    public class Panel
    {
        public AllianceWarTargetListSlot orgSlot;
        public UIScrollView scrollView;
        public UITable table;
        public List<AllianceWarTargetListSlot> slots = new List<AllianceWarTargetListSlot>();
    }

    [SerializeField]
    private AllianceWarTargetListPopup.Panel panel;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // With no parameter, nothing is filled and the slots keep their previous content.
        if (orgParam != null)
        {
            var param = orgParam as Param;
            Fresh(param.uids);
        }
    }
    
    public void Fresh(List<long> uids)
    {
        if (uids == null)
        {
            // A null list hides every slot without changing its content.
            for (int index = 0; index < panel.slots.Count; ++index)
            {
                panel.slots[index].gameObject.SetActive(false);
            }
            return;
        }

        // Slots only grow.
        if (uids.Count > panel.slots.Count)
        {
            for (int index = panel.slots.Count; index < uids.Count; ++index)
            {
                // Clones the template under the table. The clone copies the template's inactive
                // state and is activated in the loop below.
                var obj = NGUITools.AddChild(panel.table.gameObject, panel.orgSlot.gameObject);
                var slot = obj.GetComponent<AllianceWarTargetListSlot>();
                slot.transform.SetParent(panel.table.transform);
                panel.slots.Add(slot);
            }
        }

        for (int index = 0; index < uids.Count; ++index)
        {
            panel.slots[index].gameObject.SetActive(true);
            panel.slots[index].Setup(uids[index]);
        }
        for (int index = uids.Count; index < panel.slots.Count; ++index)
        {
            panel.slots[index].gameObject.SetActive(false);
        }
        // Laid out once the shown slots are active, as the table skips inactive ones.
        panel.table.Reposition();
        panel.scrollView.ResetPosition();
    }

    public void OnCloseButtonClick()
    {
        UI.UIManager.inst.ClosePopup(ID, null);
    }

    public void Reset()
    {
        panel.orgSlot = transform.Find("Content/benefits/orgSlot").GetComponent<AllianceWarTargetListSlot>();
        // The template stays hidden, so it is never laid out as a row. Its own Reset fills its
        // label references.
        panel.orgSlot.gameObject.SetActive(false);
        panel.orgSlot.Reset();

        panel.scrollView = transform.Find("Content/benefits/Scroll View").GetComponent<UIScrollView>();
        panel.table = transform.Find("Content/benefits/Scroll View/table").GetComponent<UITable>();
    }
}
