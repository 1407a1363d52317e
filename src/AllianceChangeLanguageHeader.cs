/*
 * Language picker for the alliance. The first UpdatePanel creates one toggle row for each
 * Language.Instance.Communication entry; every panel update repositions the grid and the table,
 * and the table's reposition raises the changed event. UpdateUI turns on the toggle that matches
 * the alliance's language and records its index. OnToggleChanged sends SetupAllianceInfo with the
 * newly selected locale, keeping the alliance's public message and privacy setting, but only when
 * the selected index differs from the recorded one and is not -1.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class AllianceChangeLanguageHeader : AllianceCustomizeHeader
{
	public GameObject m_ItemPrefab;
	public UIGrid m_Grid;
	public UITable m_Table;
	private int m_LanguageIndex;
	private bool m_Init;
	private List<UIToggle> m_Languages = new List<UIToggle>();

	protected override void UpdatePanel()
	{
		base.UpdatePanel ();
		UpdateLanguages ();
	}

	private void UpdateLanguages()
	{
		// m_Init ensures the rows are built only once; later updates only reposition them.
		if (!m_Init) {
			m_Init = true;
			var communications = Language.Instance.Communication;
			for (int i = 0; i < communications.Count; ++i) {
				var itemGo = GameObject.Instantiate (m_ItemPrefab) as GameObject;
				itemGo.SetActive (true);
				itemGo.transform.parent = m_Grid.transform;
				itemGo.transform.localScale = Vector3.one;
				var itemRenderer = itemGo.GetComponent<AllianceLanguageRenderer> ();
				itemRenderer.Set (communications [i]);
				var toggle = itemGo.GetComponent<UIToggle> ();
				m_Languages.Add (toggle);
			}
		}
		m_Grid.Reposition ();
		// OnReposition raises the base class's changed event once the table has finished its
		// layout.
		m_Table.onReposition = OnReposition;
		m_Table.Reposition ();
	}

	private void OnReposition()
	{
		FireChangedEvent ();
	}

	protected override void UpdateUI ()
	{
		base.UpdateUI ();
		m_LanguageIndex = FindLanguageIndex (allianceData.language);
		SetLanguage (allianceData.language);
		// Stored before and after SetLanguage so that toggle events send a request only when the selection
		// differs from this index.
		m_LanguageIndex = GetLanguageIndex ();
	}

	public void OnToggleChanged()
	{
		int idx = GetLanguageIndex ();
		// -1 means no toggle is on, in which case nothing is sent.
		if (m_LanguageIndex != idx && idx != -1) {
			m_LanguageIndex = idx;
			AllianceManager.Instance.SetupAllianceInfo(GetLanguage(m_LanguageIndex), allianceData.publicMessage, allianceData.isPirvate, SetupAllianceCallback);
		}
	}

	private void SetupAllianceCallback(bool ret, object data)
	{
		if (ret) {
			UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_language_changed"));
		}
	}

	/// <summary>
	/// Sets each toggle's value to whether its locale matches; if no locale matches, every toggle
	/// ends up off.
	/// </summary>
	private void SetLanguage(string locale)
	{
		for	(int i = 0; i < m_Languages.Count; ++i) {
			var itemRenderer = m_Languages [i].GetComponent<AllianceLanguageRenderer> ();
			if (itemRenderer.m_Locale == locale) {
				m_Languages[i].value = true;
			} else {
				m_Languages[i].value = false;
			}
		}
	}

	/// <summary>
	/// Returns -1 when no row's locale matches.
	/// </summary>
	private int FindLanguageIndex(string locale)
	{
		for (int i = 0; i < m_Languages.Count; ++i) {
			if (GetLanguage (i) == locale) {
				return i;
			}
		}
		return -1;
	}

	private string GetLanguage(int index)
	{
		var itemRenderer = m_Languages [index].GetComponent<AllianceLanguageRenderer> ();
		return itemRenderer.m_Locale;
	}

	private int GetLanguageIndex()
	{
		for	(int i = 0; i < m_Languages.Count; ++i) {
			if (m_Languages [i].value) {
				return i;
			}
		}
		return -1;
	}
}
