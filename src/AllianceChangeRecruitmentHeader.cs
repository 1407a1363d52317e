/*
 * Recruitment setting: only one of the public and private buttons is visible at a time. Pressing
 * one swaps which is visible, then sends SetupAllianceInfo with the alliance's current language
 * and message; the privacy value is read from whichever button is visible. On success a toast
 * names the new state; on failure UpdateUI restores the buttons from allianceData.
 */
using UI;
using UnityEngine;

public class AllianceChangeRecruitmentHeader : AllianceCustomizeHeader
{
	[SerializeField] GameObject m_PublicButton;
	[SerializeField] GameObject m_PrivateButton;

	protected override void UpdateUI()
	{
		base.UpdateUI ();
		m_PublicButton.SetActive (!allianceData.isPirvate);
		m_PrivateButton.SetActive (allianceData.isPirvate);
	}

	public void OnPublicPressed()
	{
		// Pressing the public button makes the alliance private, so the buttons are swapped before
		// SendRequest reads IsPrivate.
		m_PublicButton.SetActive (false);
		m_PrivateButton.SetActive (true);
		SendRequest ();
	}

	public void OnPrivatePressed()
	{
		m_PublicButton.SetActive (true);
		m_PrivateButton.SetActive (false);
		SendRequest ();
	}

	private bool IsPrivate
	{
		// Privacy is derived from the visible button, so the buttons must be swapped before
		// SendRequest runs.
		get { return m_PrivateButton.activeSelf; }
	}

	private void SendRequest()
	{
		AllianceManager.Instance.SetupAllianceInfo (allianceData.language, allianceData.publicMessage, IsPrivate, SetupAllianceCallback);
	}

    private void SetupAllianceCallback(bool ret, object data)
    {
        if (ret){
		    var displayOpen = Utils.XLAT("alliance_settings_uppercase_open_button");
		    var displayClosed = Utils.XLAT("alliance_settings_uppercase_closed_button");
		    var string_id = Utils.XLAT ("toast_alliance_open_recruitment_changed");
		    UIManager.inst.toast.Show(string.Format(string_id, IsPrivate ? displayClosed : displayOpen));
        }
        else
        {
            // A failed request restores the buttons to match the stored alliance data.
            UpdateUI ();
        }
    }
}
