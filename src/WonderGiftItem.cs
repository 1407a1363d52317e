/*
 * Shows one gift package as a card: its localized name, a remaining/limit counter, reward icons
 * with item tips, and a send button. setData stores the package, the count already sent, the
 * receiver and a multiplier, and UpdateUI then redraws everything from those fields. A successful
 * send request increments the local sent count and redraws, so the counter drops by one without
 * reloading.
 */
using UnityEngine;
using UI;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;

public class WonderGiftItem : MonoBehaviour
{
    [SerializeField]
    protected Icon[] m_allItemIcons;
    [SerializeField]
    protected UILabel m_labelGiftName;
    [SerializeField]
    protected UILabel m_labelGiftCount;
    [SerializeField]
    protected UIButton m_buttonSend;

    protected WonderPackageInfo m_wonderPackageInfo;
    protected long m_sendCount;
    protected long m_receiverId;
    /// <summary>
    /// Scales the package's maxNumber; the default is 1.
    /// </summary>
    protected long m_packageMultiFactor;


	public void setData(WonderPackageInfo packageInfo, long sendCount, long recieverId = 0, long packageMultiFactor = 1)
    {
        m_wonderPackageInfo = packageInfo;
        m_sendCount = sendCount;
        m_receiverId = recieverId;
        m_packageMultiFactor = packageMultiFactor;
        UpdateUI();
    }
	
    /* Fuction */
    protected void UpdateUI()
    {
        // The limit is maxNumber times the multiplier, and the remainder is clamped at 0. With
        // maxNumber 5 and factor 2, sending 3 shows 7/10, and sending 12 shows 0/10.
        long remainCount = System.Math.Max(0, m_wonderPackageInfo.maxNumber * m_packageMultiFactor - m_sendCount);
        m_labelGiftName.text = ScriptLocalization.Get(m_wonderPackageInfo.name, true);
        m_labelGiftCount.text = ScriptLocalization.Get("throne_royal_package_number", true) + string.Format("{0}/{1}", remainCount, m_wonderPackageInfo.maxNumber * m_packageMultiFactor);
        int itemCount = 0;
        // Returning here leaves the icons and the send button as the previous call set them.
        if(m_wonderPackageInfo.reward == null || m_wonderPackageInfo.reward.rewards == null)
        {
            D.error("wonder package reward is null");
            return;
        }

        // Each reward key is parsed as an item id, and its value is shown as the count on that
        // icon; rewards beyond the last icon slot are dropped.
        foreach (KeyValuePair<string, int> p in m_wonderPackageInfo.reward.rewards)
        {
            if (itemCount >= m_allItemIcons.Length)
            {
                D.error("reward count greater than design count of ui");
                break;
            }
            m_allItemIcons[itemCount].gameObject.SetActive(true);
            
            long internalId = 0;
            Int64.TryParse(p.Key, out internalId);
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(internalId);
            if (item != null)
            {
                IconData data = new IconData();
                data.Data = item.internalId;
                data.image = item.ImagePath;
                data.contents = new string[] { p.Value.ToString() };
                
                m_allItemIcons[itemCount].StopAutoFillName();
                m_allItemIcons[itemCount].FeedData(data);

                m_allItemIcons[itemCount].OnIconClickDelegate = OnIconClick;
                m_allItemIcons[itemCount].OnIconPressDelegate = OnIconPress;
                m_allItemIcons[itemCount].OnIconRelaseDelegate = OnIconRelease;
            }
            else
            {
                m_allItemIcons[itemCount].gameObject.SetActive(false);
            }

            ++itemCount;
        }
        // Hides the slots left over after the rewards, so a card reused for a smaller package
        // shows no stale icons.
        for (; itemCount < m_allItemIcons.Length; ++itemCount)
        {
            m_allItemIcons[itemCount].gameObject.SetActive(false);
        }

        bool isKing = PlayerData.inst.userData.IsKing;
        // A receiver id of 0 (the setData default) or the current player's own uid hides the
        // button.
        bool isReceiver = (m_receiverId != 0) && (m_receiverId != PlayerData.inst.uid);
        m_buttonSend.gameObject.SetActive((remainCount > 0) && isKing && isReceiver);
    }

    /// <summary>
    /// A click shows the item tip at once; a press starts a delayed tip, and release stops it.
    /// </summary>
    private void OnIconClick(Icon icon)
    {
        IconData data = icon.data as IconData;
        if (data != null)
        {
            long internalId = (long)data.Data;
            Utils.ShowItemTip(internalId, icon.mBorder);
        }
    }

    private void OnIconPress(Icon icon)
    {
        IconData data = icon.data as IconData;
        if (data != null)
        {
            long internalId = (long)data.Data;
            Utils.DelayShowTip(internalId, icon.mBorder);
        }
    }

    private void OnIconRelease(Icon icon)
    {
        Utils.StopShowItemTip();
    }

    public void onButtonSendClicked()
    {
        // Sends straight away; there is no confirmation step between the button and the request.
        onSendConfirmed();
    }

    protected void onSendConfirmed()
    {
        Hashtable postData = new Hashtable();
        // Only the target uid and package id are sent; the multiplier and sent count stay local.
        postData.Add("target_uid", m_receiverId);
        postData.Add("package_id", m_wonderPackageInfo.internalId);
        RequestManager.inst.SendRequest("wonder:sendKingGiftPackage", postData, onSendRequestCallback, true);
    }

    protected void onSendRequestCallback(bool result, object data)
    {
        if(result == true)
        {
            m_sendCount++;
            UpdateUI();
        }
    }
}
