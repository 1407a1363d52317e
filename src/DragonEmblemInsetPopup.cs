/*
 * Shows a scrollable list of the emblems of one type that still have unequipped copies, and lets
 * the player embed the chosen one into a dragon slot. OnOpen stores the parameter and rebuilds the
 * list. Each built slot reports clicks back through OnGemSelected. The embed button sends the
 * stored slot index through DragonEmblemManager and closes the popup once the server reports
 * success.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
/// <summary>
/// Dragon emblem inset popup.
/// </summary>
public class DragonEmblemInsetPopup : Popup
{
	/// <summary>
	/// emblemType filters the list, slotIndex is the zero-based slot that the embed request
	/// targets, and skillID is passed on to every built slot.
	/// </summary>
	public class Parameter : UI.Popup.PopupParameter
	{
		public long emblemType;
		public int slotIndex;
		public long skillID;
	}
	public GameObject m_EmblemItemSlot;
	public GameObject m_NoEmblemItem;
	public UIScrollView m_ScrollView;
	public UIGrid m_Grid;
	private Parameter m_Parameter;
	/// <summary>
	/// Holds the last slot that reported a click; the field is never cleared here, so it may point
	/// at a slot that is no longer selected.
	/// </summary>
	private DragonEmblemItemSlot m_CurrentSelection;
	private List<DragonEmblemItemSlot> m_ItemList = new List<DragonEmblemItemSlot>();
	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		m_Parameter = orgParam as Parameter;
		UpdateUI();
	}
	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
	}
	//关闭按钮
	public void OnClosePressed()
	{
		ClearData();
		UIManager.inst.ClosePopup(ID);
	}
	//镶嵌按钮
	public void OnEmbedGemPressed()
	{
		// Both checks are needed, because the remembered slot can stay set after its Selected flag
		// has gone false.
		if (m_CurrentSelection != null && m_CurrentSelection.Selected)
		{
			// On a successful response the popup clears its slots and closes, then plays the embed
			// sound; on failure nothing happens and the popup stays open.
			DragonEmblemManager.Instance.RequestEmbedOrRemove(m_CurrentSelection.EmblemInfo.itemID, m_Parameter.slotIndex, () => {
				OnClosePressed();
				AudioManager.Instance.StopAndPlaySound("sfx_city_gemstone_embed");
			});
		}
		else
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_dragon_emblem_choose"));
		}
	}
	private void ClearData()
	{
		foreach (DragonEmblemItemSlot item in m_ItemList)
		{
			// Deactivating and unparenting take the slot out of the grid at once, since Destroy
			// only removes the object at the end of the frame.
			item.gameObject.SetActive(false);
			item.transform.parent = null;
			GameObject.Destroy(item.gameObject);
		}
		m_ItemList.Clear();
	}
	private void UpdateUI()
	{
		ClearData();
		List<DragonEmblemInfo> emblemInfoList = DragonEmblemManager.Instance.GetEmblemInfoList(m_Parameter.emblemType);
		for(int index = 0; index < emblemInfoList.Count; ++index)
		{
			DragonEmblemInfo emblemInfo = emblemInfoList[index];
			GameObject itemObj = Instantiate(m_EmblemItemSlot);
			itemObj.SetActive(true);
			// Each clone is reset to local identity under the grid so that Reposition alone
			// decides where it sits.
			itemObj.transform.parent = m_Grid.transform;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.transform.localRotation = Quaternion.identity;
			itemObj.transform.localScale = Vector3.one;
			DragonEmblemItemSlot itemSlot = itemObj.GetComponent<DragonEmblemItemSlot>();
			long itemAvailableCount = DragonEmblemManager.Instance.GetAvailableEmblemCount(emblemInfo.itemID);
			itemSlot.SetData(emblemInfo, itemAvailableCount, m_Parameter.skillID, OnGemSelected);
			m_ItemList.Add(itemSlot);
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
		}
		// The empty-state object is shown only when no emblem of the type has a free copy.
		m_NoEmblemItem.SetActive(m_ItemList.Count == 0);
	}
	private void OnGemSelected(DragonEmblemItemSlot emblem)
	{
		m_CurrentSelection = emblem;
	}
}
