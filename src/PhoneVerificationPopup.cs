/*
 * Popup that verifies a phone number with a code. Showing it fills the default country code, hides
 * the error tip, and subscribes to the suspect:checkOfflineAnswer reply and the per-second tick;
 * hiding it unsubscribes both. Getting a code validates the number, starts a _cdTime-second
 * countdown on the button and sends suspect:sentCertCode. Verifying sends the number and code; the
 * reply closes the popup on success or plays an error tip.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UI;

public class PhoneVerificationPopup : Popup
{
	protected enum ErrorType
	{
		InvalidPhoneNumber,
		InvalidCode,
		CodeOutOfTime,
	}
	
	[SerializeField]
	protected UIInput _inputCountryCode;
	[SerializeField]
	protected UIInput _inputPhoneNumber;
	[SerializeField]
	protected UIInput _inputVerificationCode;
	[SerializeField]
	private GameObject _tipInputPhoneNumber;
	[SerializeField]
	private GameObject _tipInputVerificationCode;
	[SerializeField]
	private Animation _errorTipAnimation;
	[SerializeField]
	private UILabel _labelGetCode;
	[SerializeField]
	private UIButton _buttonGetCode;
	[SerializeField]
	private UILabel _lablePhoneNumberError;
	[SerializeField]
	private UILabel _labelCodeError;
	[SerializeField]
	private UILabel _labelCodeOutOfTime;
	[SerializeField]
	private int _cdTime = 60;
	/// <summary>
	/// Seconds left in the get-code countdown. It starts at 0, so the first tick only resets the
	/// button.
	/// </summary>
	private int _leftCdTime;

	public override void OnShow (UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);

		_inputCountryCode.value = this.GetDefaultCoutryCode();
		this._errorTipAnimation.gameObject.SetActive(false);
		MessageHub.inst.GetPortByAction("suspect:checkOfflineAnswer").AddEvent(this.OnVerificationResponse);
		this._buttonGetCode.isEnabled = true;
		this._labelGetCode.text = I2.Loc.ScriptLocalization.Get("account_verification_get_code_name", true);
		Oscillator.Instance.secondEvent += OnSecondTick;
	}

	public override void OnHide (UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);

		MessageHub.inst.GetPortByAction("suspect:checkOfflineAnswer").RemoveEvent(this.OnVerificationResponse);
		Oscillator.Instance.secondEvent -= OnSecondTick;
	}

	protected void OnSecondTick(int delta)
	{
		// After a countdown the value falls to -1, and later ticks return early. For example,
		// starting at 60 the label shows 59 down to 1, then the button is re-enabled at 0.
		if(_leftCdTime < 0)
			return;

		_leftCdTime--;
		if(_leftCdTime <= 0)
		{
			_labelGetCode.text = I2.Loc.ScriptLocalization.Get("account_verification_get_code_name", true);
			_buttonGetCode.isEnabled = true;
		}
		else
		{
			_labelGetCode.text = string.Format("{0}", _leftCdTime);
			_buttonGetCode.isEnabled = false;
		}
	}

	protected string GetDefaultCoutryCode()
	{
		// Uses this player's stored csc when a record exists, or else "+86"; for example, a csc of
		// 1 gives "+1".
		DB.OfflineVerificationData oData = DB.DBManager.inst.DB_OfflineVerification.Get(PlayerData.inst.uid);
		if(oData != null)
			return string.Format("+{0}", oData.csc);
		else
			return "+86";
	}

	protected bool IsValidPhoneNumber(string phoneNumber)
	{
		// Expects "+", 1 to 5 digits, one space, then 1 to 14 digits. For example, "+1 5550100"
		// matches, but "1 5550100" does not.
		Regex rx = new Regex(@"^\+[\d]{1,5}\s[\d]{1,14}$");
		return rx.IsMatch(phoneNumber);
	}

	/// <summary>
	/// Only checks that the value is non-empty; callers pass the verification code here.
	/// </summary>
	protected bool IsValidVerificationCode(string coutryCode)
	{
		return !string.IsNullOrEmpty(coutryCode);
	}

	public void OnButtonGetVerificationCodeClicked()
	{
		string phoneNumber = string.Format("{0} {1}", _inputCountryCode.value, _inputPhoneNumber.value);
		if(!IsValidPhoneNumber(phoneNumber))
		{
			PlayErrorTip(ErrorType.InvalidPhoneNumber);
			return;
		}
		
		// The countdown starts whatever the server replies, and the button is disabled on the next
		// tick.
		_leftCdTime = _cdTime;
		Hashtable postData = new Hashtable();
		postData["tel"] = _inputPhoneNumber.value;
		// csc is sent without the plus sign, so "+86" becomes "86".
		postData["csc"] = _inputCountryCode.value.Replace("+", string.Empty);
		postData["uid"] = PlayerData.inst.uid;
		RequestManager.inst.SendRequest("suspect:sentCertCode", postData, null, true);
	}

	public void OnButtonVerificationClicked(int index)
	{
		string phoneNumber = string.Format("{0} {1}", _inputCountryCode.value, _inputPhoneNumber.value);
		if(!IsValidPhoneNumber(phoneNumber))
		{
			PlayErrorTip(ErrorType.InvalidPhoneNumber);
			return;
		}

		if(!IsValidVerificationCode(_inputVerificationCode.value))
		{
			PlayErrorTip(ErrorType.InvalidCode);
			return;
		}

		Hashtable postData = new Hashtable();
		postData["tel"] = _inputPhoneNumber.value;
		postData["code"] = _inputVerificationCode.value;
		RequestManager.inst.SendRequest("suspect:checkOfflineAnswer", postData, null, true);
	}

	public void OnInputChanged()
	{
		// Each placeholder tip shows only while its field is empty.
		_tipInputPhoneNumber.SetActive(_inputPhoneNumber.value.Length <= 0);
		_tipInputVerificationCode.SetActive(_inputVerificationCode.value.Length <= 0);
	}

	protected void OnVerificationResponse(object data)
	{
		Hashtable ht = data as Hashtable;
		if(ht != null)
		{
			long status = 0;
			// status starts at 0 before it is read from the reply. A value of 1 means success, -2
			// means an expired code, and any other value means an invalid code.
			DB.DatabaseTools.UpdateData(ht, "status", ref status);
			if(status == 1)
			{
				UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("toast_verification_success", true), null, 3f, true);
				UIManager.inst.ClosePopup(this.ID, null);
			}
			else if(status == -2)
			{
				PlayErrorTip(ErrorType.CodeOutOfTime);
			}
			else
			{
				PlayErrorTip(ErrorType.InvalidCode);
			}
		}
	}

	protected void PlayErrorTip(ErrorType errorType)
	{
		_lablePhoneNumberError.gameObject.SetActive(false);
		_labelCodeError.gameObject.SetActive(false);
		_labelCodeOutOfTime.gameObject.SetActive(false);
		// All error labels are hidden first and then only the one for errorType is shown. The tip
		// object is switched off and on again before it plays.
		NGUITools.SetActive(_errorTipAnimation.gameObject, false);
		NGUITools.SetActive(_errorTipAnimation.gameObject, true);
		_errorTipAnimation.Play("VerificationTip");

		switch(errorType)
		{
			case ErrorType.InvalidPhoneNumber:
				_lablePhoneNumberError.gameObject.SetActive(true);
				break;
				
			case ErrorType.InvalidCode:
				_labelCodeError.gameObject.SetActive(true);
				break;
				
			case ErrorType.CodeOutOfTime:
				_labelCodeOutOfTime.gameObject.SetActive(true);
				break;

			default:
				_labelCodeError.gameObject.SetActive(true);
				break;
		}
	}
}
