/*
 * Runs the identity-verification form as a popup: name, identity card and phone are checked
 * locally as they are typed, then sent with an SMS code to the server. Each field handler sets its
 * own error label through VerificationItem and recomputes the Save and Send buttons through
 * ChangeButtonState. Requesting a code starts a 60-second countdown on Oscillator's secondEvent,
 * tracked in remainTime, which OnClose unsubscribes along with disposing of the reward icons. On
 * success the configured rewards are animated, the account is marked verified and the popup closes
 * itself by its ID.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using I2.Loc;
using UI;
using UnityEngine;

public class VerificationPopup : Popup
{
    public UILabel title;

    public UIGrid grid;
    public Icon itemRewardPrefab;

    public UIInput userName;
    public UILabel userNameError;

    public UIInput userCard;
    public UILabel userCardError;

    public UIInput userTel;
    public UILabel userTelError;

    public UIInput validateCode;
    public UILabel validateCodeError;

    public UIButton sendButton;
    public UIButton saveButton;

    public UILabel msgCd;

    /// <summary>
    /// Countdown in seconds until another code may be requested; zero or below allows sending. It
    /// is set to 60 on a successful send and lowered by OnProcess.
    /// </summary>
    private int remainTime;
    /// <summary>
    /// Icons created by GetIcon for the reward grid, kept for cleanup in OnClose.
    /// </summary>
    private List<Icon> totals = new List<Icon>();

    /// <summary>
    /// Accepted two-character prefixes for a card number, checked by IsCardNumber before the format
    /// regex.
    /// </summary>
    private string[] _city = new string[] { "11", "12", "13", "14", "15", "21", "22", "23", "31", "32", "33", "34", "35", "36", "37", "41", "42", "43", "44", "45", "46", "50", "51", "52", "53", "54", "61", "62", "63", "64", "65", "71", "81", "82", "91" };

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        title.text = ScriptLocalization.Get("account_verify_identity", true);
        // The initial check sets the enabled state of both buttons before any input arrives.
        UpdateUI();
    }

    public void OnBackHandler()
    {
        UIManager.inst.BackToPreDlg(null);
    }

    public void OnUserNameChange()
    {
        bool correct = IsChinaName(userName.value);
        // Blank input hides the error label, yet ChangeButtonState's strict checks keep the
        // buttons disabled until the field is valid.
        if (string.IsNullOrEmpty(userName.value))
            correct = true;
        VerificationItem(userName, userNameError, correct);
        ChangeButtonState();
    }

    public void OnUserCardChange()
    {
        // The error appears as soon as any of the prefix, format, birth date or check-character
        // tests fails.
        bool correct = IsCardNumber(userCard.value);
        if (string.IsNullOrEmpty(userCard.value))
            correct = true;
        VerificationItem(userCard, userCardError, correct);
        ChangeButtonState();
    }

    public void OnUserTelChange()
    {
        bool correct = IsPhoneNo(userTel.value);
        if (string.IsNullOrEmpty(userTel.value))
            correct = true;
        VerificationItem(userTel, userTelError, correct);
        ChangeButtonState();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Detaches each icon's callbacks from this popup and disposes of it, then empties the
        // list.
        for (int i = 0; i < totals.Count; ++i)
        {
            totals[i].OnIconClickDelegate = null;
            totals[i].OnIconPressDelegate = null;
            totals[i].OnIconRelaseDelegate = null;
            totals[i].Dispose();
        }
        totals.Clear();

        // Stops OnProcess from running on a closed popup if a countdown is still active.
        Oscillator.Instance.secondEvent -= OnProcess;

        // If the account still needs the certifying prompt, the flag is locked and the tutorial
        // check and sign-in popup run after this popup.
        if (AccountManager.Instance.NeedToShowCertifying())
        {
            AccountManager.Instance.LockShowCertifyingFlag();
            CitadelSystem.inst.CheckTutorial();
            CitadelSystem.inst.OpenSignInPopUp();
        }
    }

    private void UpdateUI()
    {
        DrawRewardItems();
        Verification();
    }

    public void SendValidCode()
    {
        // Does nothing while the countdown runs. The button is disabled before the request so it
        // cannot be sent twice, and OnGetValidateCode decides what happens next.
        if (remainTime <= 0)
        {
            sendButton.isEnabled = false;
            RequestManager.inst.SendRequest("UserIdentity:sentCertCode", Utils.Hash("uid", PlayerData.inst.uid, "tel", userTel.value), OnGetValidateCode);
        }
    }

    public void OnSaveData()
    {
        // Labels are refreshed, then the first invalid field in name, card, phone order gets a
        // warning and stops the save. The code is sent as entered; the Save button requires six
        // digits before this runs.
        Verification();
        if (!IsChinaName(userName.value))
        {
            Warning("validate_user_name_error");
            return;
        }
        if (!IsCardNumber(userCard.value))
        {
            Warning("validate_user_card_error");
            return;
        }
        if (!IsPhoneNo(userTel.value))
        {
            Warning("validate_user_tel_error");
            return;
        }
        RequestManager.inst.SendRequest("UserIdentity:identify", Utils.Hash("uid", PlayerData.inst.uid, "name", userName.value, "identity", userCard.value, "tel", userTel.value,
            "code", validateCode.value), OnSaveValidateCode);
    }

    /// <summary>
    /// Single-button confirmation box showing the localized message for contentKey, with no
    /// callbacks attached.
    /// </summary>
    private void Warning(string contentKey)
    {
        string title = ScriptLocalization.Get("validate_warning_title", true);
        string content = ScriptLocalization.Get(contentKey, true);
        string buttonOKText = ScriptLocalization.Get("id_uppercase_confirm", true);
        string buttonCancelText = ScriptLocalization.Get("id_uppercase_cancel", true);
        UIManager.inst.ShowConfirmationBox(title, content, buttonOKText, buttonCancelText, ChooseConfirmationBox.ButtonState.OK_CENTER, null, null);
    }

    private void OnSaveValidateCode(bool success, object payload)
    {
        // On failure nothing changes and the popup stays open.
        if (success)
        {
            // Adds one animation entry per reward id with its count and plays sound and animation
            // only if rewards exist. Marking the account verified and closing happen on every
            // success.
            Dictionary<long, int> totals = ConfigManager.inst.DB_VerificationReward.GetTotalRewards();
            RewardsCollectionAnimator.Instance.Clear();
            if (totals.Count > 0)
            {
                var iter = totals.Keys.GetEnumerator();
                while (iter.MoveNext())
                {
                    ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(iter.Current);
                    ItemRewardInfo.Data item = new ItemRewardInfo.Data();
                    item.icon = info.ImagePath;
                    item.count = totals[iter.Current];
                    RewardsCollectionAnimator.Instance.items.Add(item);
                }

                AudioManager.Instance.PlaySound("sfx_ui_signin", false);
                RewardsCollectionAnimator.Instance.CollectItems(false);
            }
            AccountManager.Instance.SetVerification();
            OnCloseHandler();
        }
    }

    private void DrawRewardItems()
    {
        // Display order comes from GetTotalItems and counts from GetTotalRewards; a listed id
        // missing from the dictionary makes its indexer throw KeyNotFoundException.
        Dictionary<long, int> totals = ConfigManager.inst.DB_VerificationReward.GetTotalRewards();
        List<long> totalRewardList = ConfigManager.inst.DB_VerificationReward.GetTotalItems();
        RewardsCollectionAnimator.Instance.Clear();
        if (totals.Count > 0)
        {
            for (int i = 0; i < totalRewardList.Count; i++)
            {
                ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(totalRewardList[i]);
                int value = totals[totalRewardList[i]];
                IconData data = new IconData(info.ImagePath, new string[] { value.ToString() });
                // Stores the item id so OnIconClick and OnIconPress can unbox it for the item tip.
                data.Data = totalRewardList[i];
                Icon icon = GetIcon();
                icon.StopAutoFillName();
                icon.OnIconClickDelegate = OnIconClick;
                icon.OnIconPressDelegate = OnIconPress;
                icon.OnIconRelaseDelegate = OnIconRelease;
                icon.FeedData(data);
            }
        }
    }

    private void OnIconClick(Icon icon)
    {
        // Click shows the tip immediately, press shows it after a delay, release hides it; icons
        // with no item id are skipped.
        IconData data = icon.data as IconData;
        if (data != null && data.Data != null)
        {
            long itemId = (long)data.Data;
            Utils.ShowItemTip(itemId, icon.mBorder);
        }
    }

    private void OnIconPress(Icon icon)
    {
        IconData data = icon.data as IconData;
        if (data != null && data.Data != null)
        {
            long itemId = (long)data.Data;
            Utils.DelayShowTip(itemId, icon.mBorder);
        }
    }

    private void OnIconRelease(Icon icon)
    {
        Utils.StopShowItemTip();
    }

    private Icon GetIcon()
    {
        // Creates an active copy of the prefab under the grid and records it in totals for
        // disposal on close.
        GameObject icon = NGUITools.AddChild(grid.gameObject, itemRewardPrefab.gameObject);
        NGUITools.SetActive(icon, true);
        Icon iconPrefab = icon.GetComponent<Icon>();
        totals.Add(iconPrefab);
        return iconPrefab;
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void OnGetValidateCode(bool success, object payload)
    {
        if (success)
        {
            // Locks sending for 60 seconds and shows the sent message with the seconds remaining.
            remainTime = 60;
            sendButton.isEnabled = false;
            msgCd.text = ScriptLocalization.Get("account_verify_identity_phone_code_send", true) + " " + remainTime.ToString();
            AddEventHandler();
        }
        else
        {
            // A failed send recomputes the buttons, re-enabling Send when phone, card and name are
            // valid.
            ChangeButtonState();
        }
    }

    private void AddEventHandler()
    {
        // Removing first keeps exactly one subscription if another send succeeds mid-countdown.
        Oscillator.Instance.secondEvent -= OnProcess;
        Oscillator.Instance.secondEvent += OnProcess;
    }

    private void OnProcess(int time)
    {
        // One tick per secondEvent, for example 60 becomes 59 and the label shows 59.
        remainTime--;
        msgCd.text = ScriptLocalization.Get("account_verify_identity_phone_code_send", true) + " " + remainTime.ToString();
        // At zero the handler unsubscribes itself and re-enables Send on the phone number alone; a
        // later field change reapplies the full ChangeButtonState rule.
        if (remainTime <= 0)
        {
            remainTime = 0;
            sendButton.isEnabled = IsPhoneNo(userTel.value);
            msgCd.text = ScriptLocalization.Get("account_verify_identity_phone_code_send", true);
            Oscillator.Instance.secondEvent -= OnProcess;
        }
    }

    private void ChangeButtonState()
    {
        // Save requires valid name, card, phone and a six-digit code. Send requires valid phone,
        // card and name with no countdown running.
        saveButton.isEnabled = IsChinaName(userName.value) && IsCardNumber(userCard.value) && IsPhoneNo(userTel.value) && IsCodeNumber(validateCode.value);
        sendButton.isEnabled = IsPhoneNo(userTel.value) && remainTime <= 0 && IsCardNumber(userCard.value) && IsChinaName(userName.value);
    }

    private void Verification()
    {
        // Same rule as the change handlers for name, card and phone, where empty shows no error;
        // the code field's label is not touched.
        bool correct = IsChinaName(userName.value);
        if (string.IsNullOrEmpty(userName.value))
            correct = true;
        VerificationItem(userName, userNameError, correct);

        correct = IsCardNumber(userCard.value);
        if (string.IsNullOrEmpty(userCard.value))
            correct = true;
        VerificationItem(userCard, userCardError, correct);

        correct = IsPhoneNo(userTel.value);
        if (string.IsNullOrEmpty(userTel.value))
            correct = true;
        VerificationItem(userTel, userTelError, correct);

        ChangeButtonState();
    }

    public void OnVarificationCodeChange()
    {
        bool correct = IsCodeNumber(validateCode.value);
        if (string.IsNullOrEmpty(validateCode.value))
            correct = true;
        VerificationItem(validateCode, validateCodeError, correct);
        ChangeButtonState();
    }

    /// <summary>
    /// 表單驗證
    /// </summary>
    private void VerificationItem(UIInput input, UILabel error, bool validate)
    {
        // Hides the label, then shows it again only when the input is invalid.
        NGUITools.SetActive(error.gameObject, false);
        if (!validate)
        {
            NGUITools.SetActive(error.gameObject, true);
        }
    }

    private delegate bool Validate(string data);

    private bool IsChinaName(string name)
    {
        // One to eight characters from the given range; empty input does not match.
        string chinaNameRegex = "^[一-龥]{1,8}$";
        Regex regex = new Regex(chinaNameRegex);
        return regex.IsMatch(name);
    }

    private bool IsPhoneNo(string no)
    {
        // A 1, then one of 3, 4, 5, 7 or 8, then nine digits, for eleven digits in total.
        string phoneNoRegex = "^1[34578]\\d{9}$";
        Regex regex = new Regex(phoneNoRegex);
        return regex.IsMatch(no);
    }

    private bool IsCodeNumber(string no)
    {
        // Matches exactly six digits.
        string phoneNoRegex = "^\\d{6}$";
        Regex regex = new Regex(phoneNoRegex);
        return regex.IsMatch(no);
    }

    private bool IsCardNumber(string card)
    {
        // Cards of two or more characters must start with a listed prefix; shorter input skips
        // this test and fails the regex instead.
        if (card.Length > 1)
        {
            string city = card.Substring(0, 2);
            if (Array.IndexOf(_city, city) < 0)
            {
                return false;
            }
        }

        // Either 15 digits, or 18 characters with the seventh from the bracket set and a final
        // digit or X in either case.
        string cardNoRegex = "(^\\d{15}$)|(^\\d{6}[1|2]\\d{10}(\\d|X|x)$)";
        Regex regex = new Regex(cardNoRegex);
        if (!regex.IsMatch(card))
        {
            return false;
        }

        if (!CheckCardBirthday(card))
        {
            return false;
        }

        return GetIDVerifyNumber(card);
    }

    private string Change15To18(string idCard)
    {
        // Inserts 19 after the sixth character and appends a check character from the weighted sum
        // of the 17 characters mod 11. For example, a sum of 23 gives 23 % 11 = 1 and appends
        // checkCode[1], which is 0.
        if (idCard.Length == 15)
        {
            int[] count = new int[] { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
            string[] checkCode = new string[] { "1", "0", "X", "9", "8", "7", "6", "5", "4", "3", "2" };
            int countIndex = 0;
            idCard = idCard.Substring(0, 6) + "19" + idCard.Substring(6, idCard.Length - 6);
            for (int i = 0; i < 17; i++)
            {
                string numberSub = idCard.Substring(i, 1);
                int number = 0;
                // Non-digit characters contribute nothing to the weighted sum.
                if (int.TryParse(numberSub, out number))
                {
                    countIndex += number * count[i];
                }
            }
            idCard += checkCode[countIndex % 11];
            return idCard;
        }
        return idCard;
    }

    private bool GetIDVerifyNumber(string idCard)
    {
        if (idCard.Length == 15)
        {
            // A 15-digit number is widened first, so the character compared below is the one
            // Change15To18 appended.
            idCard = Change15To18(idCard);
        }

        if (idCard.Length != 18)
        {
            return false;
        }

        // The last of 18 characters is compared, ignoring case, with the check character picked by
        // the weighted sum of the first 17 mod 11.
        string idSub = idCard.Substring(17, 1);

        int[] count = new int[] { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        string[] checkCode = new string[] { "1", "0", "X", "9", "8", "7", "6", "5", "4", "3", "2" };
        int countIndex = 0;
        for (int i = 0; i < 17; ++i)
        {
            string numberSub = idCard.Substring(i, 1);
            int number = 0;
            if (int.TryParse(numberSub, out number))
            {
                countIndex += number * count[i];
            }
        }

        string verifyCode = checkCode[countIndex % 11];
        return string.Equals(verifyCode, idSub, StringComparison.OrdinalIgnoreCase);
    }

    private bool CheckCardBirthday(string card)
    {
        string bitrhDate = string.Empty;
        // The date is eight characters from the seventh position in the 18-character form and six
        // in the 15-character form.
        if (card.Length == 18)
        {
            bitrhDate = card.Substring(6, 8);
        }
        else
        {
            bitrhDate = card.Substring(6, 6);
        }

        return VerifyBirthday(bitrhDate);
    }

    private bool VerifyBirthday(string date)
    {
        DateTime nowDate = DateTime.Now;
        // Six-character dates become 19 followed by YYMMDD so they fit the yyyyMMdd format.
        if (date.Length < 8)
        {
            date = "19" + date;
        }

        DateTime birthDate;
        // Uses the current culture through the null provider; dates that do not exist fail to
        // parse and reject the card.
        bool birthResult = DateTime.TryParseExact(date, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out birthDate);
        if (!birthResult)
        {
            return false;
        }
        // Only years are compared, so month and day are ignored. Ages below 0 or above 100 fail.
        int age = nowDate.Year - birthDate.Year;

        if ((age >= 0 && age <= 100))
            return true;

        return false;
    }
}
