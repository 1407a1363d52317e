/*
 * Draws one day of the sign-in calendar. SignPopup passes the day's config and 0-based index to
 * SetData, which shows the single reward's own icon and background, or a mystery-box icon for
 * other reward counts, plus a day label. SetPast, SetUnsigned and SetNormal then set the overlays,
 * and a click opens the multi-reward or single-reward popup.
 */
using UnityEngine;
using DB;

using System.Collections.Generic;
using I2.Loc;
using UI;

public class SignSlot : MonoBehaviour
{

    public UITexture m_ItemIcon;
    public UISprite m_Highlight;
    public UISprite m_Check;
    public UISprite m_Grayout;
    public UILabel m_Tip;
    public UITexture m_Background;
    public GameObject m_NormalBg;

    SignInData m_SignInData;
    int m_SlotIndex;
    /// <summary>
    /// Set only for single-reward days; otherwise it keeps its previous value, which the tip
    /// handlers still use.
    /// </summary>
    long m_ItemId;

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="signInData">Sign in data.</param>
    /// <param name="slotIndex">Slot index.</param>
    public void SetData(SignInData signInData, int slotIndex)
    {
        m_SignInData = signInData;
        m_SlotIndex = slotIndex;
        UpdateUI();
    }

    void UpdateUI()
    {
        List<DropMainData> mainDataList = m_SignInData.GetRewardList();
        // Any other count, including zero, takes the mystery-box branch.
        if (mainDataList.Count == 1)//若只是一个物品，直接显示道具icon
        {
            m_ItemId = mainDataList[0].ItemId;
            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(mainDataList[0].ItemId);
            Utils.SetItemBackground(m_Background, itemStaticInfo.internalId);
            BuilderFactory.Instance.HandyBuild(m_ItemIcon, itemStaticInfo.ImagePath, null, true);
            NGUITools.SetActive(m_NormalBg, false);
            NGUITools.SetActive(m_Background.gameObject, true);
        }
        else
        {
            BuilderFactory.Instance.HandyBuild(m_ItemIcon, "Texture/ItemIcons/item_mystery_box", null, true);
            // Each branch shows one background and hides the other, so a reused slot never has
            // both visible.
            NGUITools.SetActive(m_NormalBg, true);
            NGUITools.SetActive(m_Background.gameObject, false);
        }

        // The label counts from 1: slot index 2 reads as day 3.
        m_Tip.text = ScriptLocalization.GetWithPara("continuous_sign_in_number",
            new System.Collections.Generic.Dictionary<string, string>() { { "num", (m_SlotIndex + 1).ToString() } }, true);
    }

    #region on button clicked
    public void OnItemPress()
    {
        Utils.DelayShowTip(m_ItemId, m_Background.transform);
    }

    public void OnItemRelease()
    {
        Utils.StopShowItemTip();
    }

    public void OnRewardClicked()
    {
        List<DropMainData> mainDataList = m_SignInData.GetRewardList();
        // A day with no rewards opens nothing.
        if (mainDataList.Count>1)
        {
            SignRewardPopup.Parameter param = new SignRewardPopup.Parameter();
            param.items = mainDataList;
            UIManager.inst.OpenPopup("Sign/SignRewardPopup", param);
        }
        else if(mainDataList.Count == 1)
        {
            SignSingleRewardPopup.Parameter param = new SignSingleRewardPopup.Parameter();
            param.dropMainData = mainDataList[0];
            UIManager.inst.OpenPopup("Sign/SignSingleRewardPopup", param);
        }
    }
    #endregion



    /// <summary>
    /// Past shows the check and grayout, unsigned shows only the highlight, and normal shows none.
    /// Each setter writes all three, so the last call alone decides the look.
    /// </summary>
    public void SetPast()
    {
        SetHighlightActive(false);
        SetCheckActive(true);
        SetGrayoutActive(true);
    }

    public void SetUnsigned()
    {
        SetHighlightActive(true);
        SetCheckActive(false);
        SetGrayoutActive(false);
    }

    public void SetNormal()
    {
        SetHighlightActive(false);
        SetCheckActive(false);
        SetGrayoutActive(false);
    }

    void SetHighlightActive(bool active)
    {
        m_Highlight.gameObject.SetActive(active);
    }

    void SetCheckActive(bool active)
    {
        m_Check.gameObject.SetActive(active);
    }

    void SetGrayoutActive(bool active)
    {
        m_Grayout.gameObject.SetActive(active);
    }
}
