/*
 * Wraps the mail server calls. Initialize builds one HubPort per server action and subscribes to
 * pushed mail. Each public method packs its arguments into a Hashtable, sends it, and passes the
 * reply on as GameEngine mail events, PlayerData updates or a caller callback. Every method except
 * GetUnreadCount dereferences a port that Initialize creates, so Initialize has to run first. Mail
 * that comes back in replies and mail the server pushes both go out through the same GameEngine
 * event publishers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;

/// <summary>
/// 邮件中心控制器
/// </summary>
public class MailAPI
{
	public MailController parent;
	/// <summary>
	/// Each of these ports stays null until Initialize assigns it.
	/// </summary>
	private HubPort _getListPort;
	private HubPort _deleteMail;
	private HubPort _sendMail;
    private HubPort _sendAllianceMail;
    private HubPort _getUserInfo;
	private HubPort _getContacts;
	private HubPort _validateRecipient;
	private HubPort _gainAttachment;
	private HubPort _tagRead;
	private HubPort _tagFavorite;
    private HubPort _batchUnTagFavorite;
	private HubPort _getUnReadCount;
    private HubPort _sendModeMail;
    private HubPort _getSharedMail;
    private HubPort _batchGainAttachment;
	#region Public

	public void Initialize ()
	{
		_getListPort = new HubPort ("Mail:getList");
		_deleteMail = new HubPort ("Mail:deleteMail");
		_sendMail = new HubPort ("Mail:sendMail");
		_getUserInfo = new HubPort ("Player:getUserInfoByUsername");
		_getContacts = new HubPort ("Player:fetchContacts");
		_validateRecipient = new HubPort ("Mail:validateRecipient");
		_gainAttachment = new HubPort ("Mail:gainAttachment");
		_tagRead = new HubPort ("Mail:tagRead");
		_tagFavorite = new HubPort ("Mail:tagFavorite");
		_getUnReadCount = new HubPort ("Mail:getUnReadCount");
        _getSharedMail = new HubPort("Mail:getSharedMail");
        _sendAllianceMail = new HubPort("Mail:sendAllianceMail");
        _sendModeMail = new HubPort("Mail:sendModMail");
        _batchGainAttachment = new HubPort("Mail:batchGainAttachment");
        _batchUnTagFavorite = new HubPort("Mail:batchUnTagFavorite");
		// Mail that the server pushes arrives through OnMailReceived, not through any of the
		// requests below.
		MessageHub.inst.GetPortByAction ("mail").AddEvent (OnMailReceived);
	}

    /// <summary>
    /// Sends text to an alliance. The callback runs only when the request succeeds, and the reply
    /// is ignored.
    /// </summary>
    public void SendAllianceMail(long alliance_id, string content, System.Action callBack)
    {
        Hashtable htData = new Hashtable();
        htData.Add("alliance_id", alliance_id);
        htData.Add("text", content);
        // The trailing true is the same flag that GetList exposes as blockSceen.
        _sendAllianceMail.SendRequest(htData, (bool success, object obj) =>
        {
            if (success && callBack != null)
            {
                callBack();
            }
        }, true);
    }

    /// <summary>
    /// Wraps the single uid in an ArrayList, by way of a List&lt;long&gt;, so it goes through the
    /// same path as SendModMails.
    /// </summary>
    public void SendModMail(long toUid, string content, System.Action callBack)
    {
        List<long> uids = new List<long>();
        uids.Add(toUid);
        ArrayList toUids = new ArrayList(uids);
        SendModMails(toUids, content, callBack);
    }

    public void SendModMails(ArrayList toUids, string content, System.Action callback)
    {
        Hashtable htData = new Hashtable();
        // This request sends the uid list under the key "to_uid", while SendMail uses "to_uids".
        htData.Add("to_uid", toUids);
        htData.Add("text", content);
        // On success, each Hashtable in a list reply is published as an updated mail before the
        // callback runs. A reply that is not an ArrayList still reaches the callback.
        _sendModeMail.SendRequest(htData, (bool success, object obj) => 
        {
            if (success)
            {
                ArrayList mails = obj as ArrayList;
                if (mails != null)
                {
                    for (int i = 0; i < mails.Count; i++)
                    {
                        GameEngine.Instance.events.Publish_OnUpdateMail(mails[i] as Hashtable);
                    }
                }

                if (callback != null)
                {
                    callback();
                }
            }
        }, true);
    }

    public void GetUnreadCount(Action<Hashtable> calllBack)
    {
        Hashtable htData = new Hashtable();

        // Goes through RequestManager.SendLoader with the action string and no payload, not
        // through the _getUnReadCount port. The reply is handed over as a Hashtable, or as null if
        // it is some other type.
        RequestManager.inst.SendLoader("Mail:getUnReadCount", null, (bool success, object obj) =>
        {
            if (success && calllBack != null)
            {
                calllBack(obj as Hashtable);
            }
        }, true, false);
    }

	/// <summary>
	/// Sends each mail id mapped to 1 (favorite) or 0 (not favorite) under "mails", together with
	/// the category. isFav ends up holding the value of the last pair the loop visits, and that
	/// single value picks the toast.
	/// </summary>
	public void TagFavorite (Dictionary<long, bool> mails, int category, Action callBack=null)
	{
		Hashtable data = new Hashtable ();
        bool isFav = false;
		foreach(KeyValuePair<long, bool> mail in mails) {
            isFav = mail.Value;
			data.Add (mail.Key, mail.Value ? 1 : 0);
		}
		Hashtable htData = new Hashtable ();
		htData.Add ("mails", data);
		htData.Add ("category", category);
		_tagFavorite.SendLoader (htData, (bool success, object obj) => {
			if (success) {
                if (isFav)
                {
                    UIManager.inst.ShowBasicToast("toast_favorite_add");
                }
                else
                {
                    UIManager.inst.ShowBasicToast("toast_favorite_delete");
                }
				if (callBack != null) {
					callBack ();
				}
			}
		}, true, false);
	}

    /// <summary>
    /// Sends each mail's id mapped to its category as an int. If the same mailID appears twice,
    /// Hashtable.Add throws ArgumentException before anything is sent.
    /// </summary>
    public void BatchUnTagFavorite(List<AbstractMailEntry> mails, Action callBack = null)
    {
        Hashtable data = new Hashtable();
        bool isFav = false;
        foreach (AbstractMailEntry mail in mails)
        {
            data.Add(mail.mailID, (int)mail.category);
        }
        Hashtable htData = new Hashtable();
        htData.Add("mails", data);
        _batchUnTagFavorite.SendLoader(htData, (bool success, object obj) =>
        {
            if (success)
            {
                if (isFav)
                {
                    UIManager.inst.ShowBasicToast("toast_favorite_add");
                }
                else
                {
                    UIManager.inst.ShowBasicToast("toast_favorite_delete");
                }
                if (callBack != null)
                {
                    callBack();
                }
            }
        }, true, false);
    }

	/// <summary>
	/// Fetches one page of a category. lastMailID goes out as last_mail_id, and each mail in the
	/// reply's "list" goes through Publish_OnReceiveMail. The reply's last_mail_id is then stored
	/// as LowerMailId on that category's list in PlayerData.
	/// </summary>
	public void GetList (long lastMailID, int category, Action initCallBack, bool blockSceen = true)
	{
		Hashtable htData = new Hashtable ();
		htData.Add ("last_mail_id", lastMailID);
		htData.Add ("category", category);
		_getListPort.SendRequest (htData, delegate(bool success, object result) {
			if (success) {
				Hashtable res = result as Hashtable;
				if (res != null) {
					ArrayList mails = res ["list"] as ArrayList;
					// A reply without a "list" array returns here, so neither LowerMailId nor
					// initCallBack is touched.
					if(mails == null)
						return;
					for (int i = 0; i < mails.Count; i ++) {
						GameEngine.Instance.events.Publish_OnReceiveMail(mails[i] as Hashtable, true);
					}
					long mailId = Utils.TryParseLong(res, "last_mail_id");
					// This is set after publishing, so handlers of the receive event still see the
					// previous LowerMailId.
					PlayerData.inst.mail.GetMailListOfType((MailCategory)category).LowerMailId = mailId;
				}
				// A reply that is not a Hashtable skips publishing but still runs the callback.
				if (initCallBack != null)
					initCallBack();
			}
		}, blockSceen);
	}

    /// <summary>
    /// Same paging flow as GetList, but the category is fixed at 5. Mail is published through
    /// Publish_OnReceiveFavMail, and the Favorite list's LowerMailId is updated.
    /// </summary>
    public void GetFavList(long lastMailID, Action initCallBack, bool blockScene=true)
    {
        Hashtable htData = new Hashtable();
        htData.Add("last_mail_id", lastMailID);
        htData.Add("category", 5);
        _getListPort.SendRequest(htData, delegate(bool success, object result)
        {
            if (success)
            {
                Hashtable res = result as Hashtable;
                if (res != null)
                {
                    ArrayList mails = res["list"] as ArrayList;
                    if (mails == null)
                        return;
                    for (int i = 0; i < mails.Count; i++)
                    {
                        GameEngine.Instance.events.Publish_OnReceiveFavMail(mails[i] as Hashtable, true);
                    }
                    long mailId = Utils.TryParseLong(res, "last_mail_id");
                    PlayerData.inst.mail.GetMailListOfType(MailCategory.Favorite).LowerMailId = mailId;
                }
                if (initCallBack != null)
                    initCallBack();
            }
        }, blockScene);
    }

	public void DeleteMail (int category, List<long> mailIds, Action callBack=null)
	{
		// An empty id list short-circuits: the callback runs at once and no request is sent.
		if (mailIds.Count == 0) {
			if (callBack != null)
				callBack();
			return;
		}
		ArrayList idsArr = new ArrayList (mailIds.Count);
		for (int i = 0; i < mailIds.Count; i ++) {
			idsArr.Add (mailIds [i]);
		}
		Hashtable htData = new Hashtable ();
		htData.Add ("category", category);
		htData.Add ("mail_ids", idsArr);
		_deleteMail.SendRequest (htData, delegate(bool success, object obj) {
			if(success) {
				if(callBack != null)
					callBack();
			}
		}, true);
	}

	public void TagRead (int category, List<long> mailIds, Action callBack=null)
	{
        // Unlike DeleteMail, an empty list returns here without running the callback.
        if (mailIds.Count == 0)
        {
            return;
        }
		ArrayList idsArr = new ArrayList (mailIds.Count);
		for (int i = 0; i < mailIds.Count; i ++) {
			idsArr.Add (mailIds [i]);
		}
		Hashtable htData = new Hashtable ();
		htData.Add ("category", category);
		htData.Add ("mail_ids", idsArr);
		_tagRead.SendRequest (htData, delegate(bool success, object obj) {
			if(success)	{
                if (callBack != null)
				    callBack();
			}
		}, true);
	}

	/// <summary>
	/// The callback runs whether or not the request succeeded. Any Hashtables in a list reply are
	/// published as updated mail first.
	/// </summary>
	public void SendMail (ArrayList recipents, string content, Action callBack)
	{
		Hashtable htData = new Hashtable ();
		htData.Add ("text", content);
		htData.Add ("to_uids", recipents);
		_sendMail.SendRequest (htData, (bool success, object response) => {
			ArrayList mails = response as ArrayList;
			if(mails != null) {
				for (int i = 0; i < mails.Count; i ++) {
					GameEngine.Instance.events.Publish_OnUpdateMail(mails[i] as Hashtable);
				}
			}
			if(callBack != null)
				callBack();
		}, true);
	}

    /// <summary>
    /// Same as the plain SendMail, plus an attachment: itemId goes out as goods_id and itemCount as
    /// amount.
    /// </summary>
    public void SendMail(ArrayList recipents, string content, long itemId, int itemCount, Action callBack)
    {
        Hashtable htData = new Hashtable();
        htData.Add("text", content);
        htData.Add("to_uids", recipents);
        htData.Add("goods_id", itemId);
        htData.Add("amount", itemCount);
        _sendMail.SendRequest(htData, (bool success, object response) =>
        {
            ArrayList mails = response as ArrayList;
            if (mails != null)
            {
                for (int i = 0; i < mails.Count; i++)
                {
                    GameEngine.Instance.events.Publish_OnUpdateMail(mails[i] as Hashtable);
                }
            }
            if (callBack != null)
                callBack();
        }, true);
    }

	/// <summary>
	/// Resolves a username to a uid. fail runs on a failed request, a reply that is not a
	/// Hashtable, or a reply without "uid". It also runs when success itself is null.
	/// </summary>
	public void GetUserInfoByUsername (string username, Action<long> success, Action fail)
	{
		Hashtable htData = new Hashtable ();
		htData.Add ("username", username);
		_getUserInfo.SendRequest (htData, (bool succeeded, object response) => {
			Hashtable responseData = response as Hashtable;
			if(succeeded && success != null && responseData != null && responseData.ContainsKey("uid")) {
				long uid = Utils.TryParseLong(responseData, "uid");
				success(uid);
			} else if(fail != null) {
				fail();
			}
		}, true);
	}

	/// <summary>
	/// The raw result goes straight to callBack, so callers see failures too and must read the
	/// reply themselves.
	/// </summary>
	public void ValidateRecipient (ArrayList recipients, Action<bool, object> callBack)
	{
		Hashtable htData = new Hashtable ();
		htData.Add ("user_names", recipients);
		this._validateRecipient.SendRequest (htData, callBack, true);
	}

	/// <summary>
	/// The caller's callback is also passed straight through.
	/// TroopHeavyHeartMailPopup.GainAttachmentCallBack marks the attachment received only when ok
	/// is true.
	/// </summary>
	public void GainAttachment (int category, long mailID, Action<bool, object> callBack)
	{
		Hashtable htData = new Hashtable ();
		htData.Add ("category", category);
		htData.Add ("mail_id", mailID);
		this._gainAttachment.SendRequest (htData, callBack, true);
	}

    /// <summary>
    /// callBack may be null; it is handed to SendRequest as is.
    /// </summary>
    public void BatchGainAttachments(int category, ArrayList mailIDs, Action<bool, object> callBack = null)
    {
        Hashtable htData = new Hashtable();
        htData.Add("category", category);
        htData.Add("mail_ids", mailIDs);
        this._batchGainAttachment.SendRequest(htData, callBack, true);
    }

	public void GetContacts (string uid, Action<System.Collections.Hashtable> success)
	{
		Hashtable htData = new Hashtable ();
		long longUid = 0;
		// longUid starts at 0 and is passed by ref to DatabaseTools.UpdateData along with the
		// string uid. Whatever value it holds afterwards is sent as "uid".
		DatabaseTools.UpdateData (uid, ref longUid);

		htData.Add ("uid", longUid);
		this._getContacts.SendRequest (htData, (bool succeeded, object response) => {
			Hashtable responseData = response as Hashtable;
			if(succeeded && responseData != null && success != null)
				success(responseData);
		}, true);
	}

    /// <summary>
    /// 根据玩家ID邮件ID取战报
    /// </summary>
    public void GetSharedMail(long user, long mailid, System.Action<Hashtable> success)
    {
        // Sends the owner's uid as mail_uid, together with the mail id. success gets the reply
        // Hashtable only when the request succeeds; otherwise nothing is called.
        Hashtable htData = new Hashtable();
        htData.Add("mail_uid", user);
        htData.Add("mail_id", mailid);
        this._getSharedMail.SendRequest(htData, (bool succeeded, object response) =>
        {
            Hashtable responseData = response as Hashtable;
            if (succeeded && responseData != null && success != null)
                success(responseData);
        }, true);
    }

	/// <summary>
	/// Handler that Initialize registers for pushed "mail" events. It publishes the payload's
	/// "mail" entry as an updated mail; that value is null when the entry is missing or is not a
	/// Hashtable.
	/// </summary>
	private void OnMailReceived (object obj) {
        Hashtable rcObj = obj as Hashtable;
        if (rcObj != null)
        {
            GameEngine.Instance.events.Publish_OnUpdateMail(rcObj["mail"] as Hashtable);
        }
	}
	#endregion
}
