/*
 * Shows a seven-day sign-in calendar and claims today's reward. The tutorial is paused in OnShow
 * and resumed in OnClose, so it stays paused while the popup is open. UpdateUI styles each
 * SignSlot as past, current or future from the day count and signed flag in Utils. Collect sends
 * the "Player:signIn" request and, on success, redraws the calendar and queues the returned
 * item/amount table into RewardsCollectionAnimator.
 */
using UnityEngine;
using System.Collections;
using UI;
using DB;
using I2.Loc;

public class SignPopup : Popup
{
    /// <summary>
    /// UpdateUI indexes slots 0 through 6, so seven slots in day order must be assigned.
    /// </summary>
    public SignSlot[] m_Slots;
    public UIButton m_Collect;
    public UILabel m_Tip;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        TutorialManager.Instance.Pause();

        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        TutorialManager.Instance.Resume();
    }

    public void OnCloseButtonPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }


    public void OnCollectButtonPressed()
    {
        Port port = MessageHub.inst.GetPortByAction("Player:signIn");
        // The request carries no payload, and nothing in the callback runs unless ret is true.
        port.SendRequest(null, delegate (bool ret, object data)
        {
            if (ret)
            {
                AudioManager.Instance.StopAndPlaySound("sfx_ui_signin");
                UpdateUI();

                Hashtable table = data as Hashtable;

                IDictionaryEnumerator e = table.GetEnumerator();
                RewardsCollectionAnimator.Instance.Clear();
                while (e.MoveNext())
                {
                    // Each entry is parsed separately, so one that raises FormatException is
                    // logged and skipped while the others are still queued.
                    try
                    {
                        long itemId = 0L;
                        int itemAmount = 0;
                        DB.DatabaseTools.UpdateData(e.Key.ToString(), ref itemId);
                        DB.DatabaseTools.UpdateData(e.Value.ToString(), ref itemAmount);
                        var item = ConfigManager.inst.DB_Items.GetItem(itemId);
                        ItemRewardInfo.Data d = new ItemRewardInfo.Data();
                        d.count = itemAmount;
                        d.icon = item.ImagePath;
                        RewardsCollectionAnimator.Instance.items.Add(d);
                    }
                    catch (System.FormatException fe)
                    {
                        D.error("{0}: item_id = {1}, count = {2}", fe.Message, e.Key, e.Value);
                    }
                }
                RewardsCollectionAnimator.Instance.CollectItems(true);
            }
        }, true);
    }

    void UpdateUI()
    {
        int days = Utils.GetSignInDays();

        // Off by default; only the branch for an unsigned current day turns it back on.
        m_Collect.isEnabled = false;

        for (int i = 0; i < 7; i++)
        {
            // Config rows are numbered from 1, so slot i shows the row for day i + 1.
            SignInData data = ConfigManager.inst.DB_SignIn.GetByTimes(i + 1);

            m_Slots[i].SetData(data, i);
            // Example: days = 3 makes slots 0–2 past, slot 3 current and slots 4–6 normal; at 7 or
            // more no slot is current, so collect stays disabled.
            if (i < days)
            {
                m_Slots[i].SetPast();
            }
            else if (i == days)
            {
                if (Utils.IsSignedIn())
                {
                    m_Slots[i].SetNormal();
                }
                else
                {
                    m_Slots[i].SetUnsigned();
                    m_Collect.isEnabled = true;

                }
            }
            else
            {
                m_Slots[i].SetNormal();
            }
        }
		string color="00FF00";
		// NGUI colour markup, so the day count renders green, e.g. "[00FF00]3[-]".
		string ss="[{0}]{1}[-]";
        if (days <= 1)
        {
            m_Tip.text = ScriptLocalization.GetWithPara("continuous_sign_in_total_number_description",new System.Collections.Generic.Dictionary<string, string>(){{"num",string.Format (ss,color,days)}}, true);
        }
        else
        {
            m_Tip.text = ScriptLocalization.GetWithPara("continuous_sign_in_total_number_description",
                new System.Collections.Generic.Dictionary<string, string>() { { "num", string.Format (ss,color,days)}}, true);
        }
    }


}
