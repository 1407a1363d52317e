/*
 * Alliance rename panel. Each edit cancels any pending check, validates the sanitized name locally
 * (3 to 20 UTF-8 bytes and different from the current name), then starts a coroutine that waits
 * half a second before asking the server whether the name is available. The server's answer sets
 * m_NameOkay and the status icon and tip. Update copies m_NameOkay to the change buttons every
 * frame and recomputes the gold price. OnChangeName sends the sanitized name unless the
 * illegal-word check raises a warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class AllianceChangeNameHeader : AllianceCustomizeHeader
{
    [SerializeField] UIInput m_NameInput;
	[SerializeField] UISprite m_NameStatus;
	[SerializeField] SpriteAnimation m_NameBusyIcon;
	[SerializeField] UILabel m_NameTip;
	[SerializeField] UIButton m_NameChangeFree;
	[SerializeField] UIButton m_NameChangeGold;
	[SerializeField] UILabel m_NameChangeGoldPrice;
    IEnumerator m_NameCoroutine;
	bool m_NameOkay;
	/// <summary>
	/// Incremented on every edit; each check coroutine captures the value when it starts, and its
	/// reply is ignored if the serial has moved on, so only the latest edit's reply updates the
	/// panel.
	/// </summary>
	int m_NameCheckSerial;

	protected override void UpdateUI()
	{
		base.UpdateUI ();
		m_NameInput.onValidate = Utils.AllianceNameValidator;
		m_NameInput.value = allianceData.allianceName;
		ResetNameTip ();
		// Reset so the change buttons stay disabled until a new availability check succeeds.
		m_NameOkay = false;
		UpdateButtons ();
	}

	public void OnChangeName()
	{

		// A true return from the warning check stops the change, and no request is sent.
		if (IllegalWordsUtils.WarningIllegalWords (m_NameInput.value)) {
			return;
		}

		// Sends the same sanitized text that the checks verified.
		AllianceManager.Instance.ChangeAllianceName(AllianceManager.SanitizeName(m_NameInput.value), SetupAllianceCallback);
	}

	private void SetupAllianceCallback(bool ret, object data)
	{
		if (ret) {
			// After a successful rename the buttons are disabled again until a new edit passes the
			// check.
			m_NameOkay = false;
			UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_name_changed"));
		}
	}

	public void OnNameInputChanged()
	{
		m_NameBusyIcon.gameObject.SetActive (false);
		m_NameStatus.spriteName = string.Empty;
		m_NameOkay = false;
		m_NameCheckSerial++;
		if (m_NameCoroutine != null) {
			StopCoroutine (m_NameCoroutine);
			m_NameCoroutine = null;
		}
		string sanitized = AllianceManager.SanitizeName(m_NameInput.value);
		var byteArray = System.Text.Encoding.UTF8.GetBytes (sanitized);
		// Example: "ab" is 2 bytes and fails; seven 3-byte characters make 21 bytes and also fail.
		if (byteArray.Length < 3 || byteArray.Length > 20) {
			m_NameStatus.spriteName = "red_cross";
			SetNameError (Utils.XLAT("alliance_settings_change_name_conditions"));
		} else if (sanitized == allianceData.allianceName) {
			SetNameError(Utils.XLAT("alliance_settings_change_name_must_be_different_condition"));
		} else {
			StartCoroutine(m_NameCoroutine = WaitAndCheckName(sanitized));
		}
	}

	private IEnumerator WaitAndCheckName(string newName)
	{
		// The serial is captured before the wait, so an edit during the half second makes the
		// eventual reply stale.
		int serial = m_NameCheckSerial;
		m_NameBusyIcon.gameObject.SetActive (true);
		m_NameBusyIcon.RebuildSpriteList ();
		yield return new WaitForSeconds (0.5f);
		var htRequest = new Hashtable();
		htRequest["name"] = newName;
		// The reference is cleared after the request is sent; from then on, a stale reply is
		// filtered only by the serial check in the callback.
		MessageHub.inst.GetPortByAction("Alliance:checkAllianceNameAvailable").SendLoader(htRequest, (ret, data) => { if (serial == m_NameCheckSerial) CheckNameCallback(ret, data); }, true, false);
		m_NameCoroutine = null;
	}

	private void CheckNameCallback(bool ret, object data)
	{
		// Any exception raised while handling the reply is caught and discarded, which leaves
		// whatever state had already been set.
		try {
			m_NameBusyIcon.gameObject.SetActive (false);
			if (ret) {
				m_NameOkay = true;
				m_NameStatus.spriteName = "green_tick";
				ResetNameTip ();
			} else {
				m_NameOkay = false;
				m_NameStatus.spriteName = "red_cross";

				var hash = data as Hashtable;
				long errno = 0;
				// errno stays 0 when the reply carries none, which falls through to the default
				// message.
				DB.DatabaseTools.UpdateData (hash, "errno", ref errno);
				switch(errno){
				case 1004021:
					SetNameError (Utils.XLAT("exception_" + 1004021));
					break;
				default:
					SetNameError (Utils.XLAT("alliance_create_name_reminder"));
					break;
				}
			}
		} catch {}
	}

	private void ResetNameTip()
	{
		m_NameTip.text = Utils.XLAT ("alliance_name_conditions");
		// Neutral grey, with 177 of 255 in each color channel.
		m_NameTip.color = new Color (177f / 255f, 177f / 255f, 177f / 255f, 1);
	}

	private void SetNameError(string errmsg)
	{
		m_NameTip.text = errmsg;
		m_NameTip.color = Color.red;
	}

	private void UpdateButtons()
	{
		var changeNameData = DBManager.inst.DB_AllianceStats.Get (PlayerData.inst.allianceId, "edit_alliance_name");
		// The count of previous renames comes from the alliance stat edit_alliance_name, or 0 when
		// that stat is absent.
		int changeNameCount = changeNameData == null ? 0 : (int)changeNameData.value;
		// Because changeNameFree is fixed to false, the gold button is always shown and the free
		// button hidden.
		var changeNameFree = false;
		m_NameChangeFree.gameObject.SetActive (changeNameFree);
		m_NameChangeGold.gameObject.SetActive (!changeNameFree);
		m_NameChangeFree.isEnabled = m_NameOkay;
		m_NameChangeGold.isEnabled = m_NameOkay;
		var changeNamePriceBase = ConfigManager.inst.DB_GameConfig.GetData ("alliance_rename_price_base");
		var changeNamePriceAdd = ConfigManager.inst.DB_GameConfig.GetData ("alliance_rename_price_addition");
		var changeNamePriceMax = ConfigManager.inst.DB_GameConfig.GetData ("alliance_rename_price_max");
		int price_base = changeNamePriceBase.ValueInt;
		int price_add = changeNamePriceAdd.ValueInt;
		int price_max = changeNamePriceMax.ValueInt;
		// The price grows by price_add for each previous rename and is capped at price_max.
		// Example: base 100, add 50 and count 3 give 250, which a max of 200 caps at 200.
		int price = price_base + changeNameCount * price_add;
		price = Math.Min (price, price_max);
		m_NameChangeGoldPrice.text = Utils.FormatThousands (price.ToString ());
	}

	private void Update()
	{
		UpdateButtons ();
	}
}
