using DB;
using UnityEngine;

/// <summary>
/// A foldable section of the alliance settings: a header the leader taps to open or close the
/// body below it. Subclasses fill the body from the player's alliance in UpdateUI, which runs when
/// the section is shown and whenever that alliance changes.
/// </summary>
public class AllianceCustomizeHeader : MonoBehaviour
{
	public GameObject m_Content;

	/// <summary>Raised when the section changes size, so the list holding it can lay itself out.</summary>
	public event System.Action<AllianceCustomizeHeader> onChanged;

	private bool m_Expanded;

	public bool IsExpanded
	{
		get { return m_Expanded; }
	}

	protected AllianceData allianceData
	{
		get { return PlayerData.inst.allianceData; }
	}

	/// <summary>Bound to the header button.</summary>
	public void OnHeaderClicked()
	{
		SetExpanded(!m_Expanded);
	}

	public void SetExpanded(bool expanded)
	{
		m_Expanded = expanded;
		UpdatePanel();
	}

	protected virtual void OnEnable()
	{
		DBManager.inst.DB_Alliance.onDataChanged += OnAllianceDataChanged;
		UpdatePanel();
		UpdateUI();
	}

	protected virtual void OnDisable()
	{
		DBManager.inst.DB_Alliance.onDataChanged -= OnAllianceDataChanged;
	}

	private void OnAllianceDataChanged(long allianceId)
	{
		if (allianceId == PlayerData.inst.allianceId)
		{
			UpdateUI();
		}
	}

	/// <summary>Shows or hides the body to match IsExpanded.</summary>
	protected virtual void UpdatePanel()
	{
		if (m_Content != null)
		{
			m_Content.SetActive(m_Expanded);
		}
		FireChangedEvent();
	}

	/// <summary>Fills the body from allianceData.</summary>
	protected virtual void UpdateUI()
	{
	}

	protected void FireChangedEvent()
	{
		if (onChanged != null)
		{
			onChanged(this);
		}
	}
}
