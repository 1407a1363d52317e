/*
 * Receives Ixnelix SDK callbacks and turns them into state and handler calls: install success sets
 * a flag and fires a one-shot handler, install errors prompt restart or quit, push payloads are
 * parsed from JSON and dispatched by their channel field to a NotificationChannel subclass, and
 * the push token, deep link and marketing gifts are cached for later reads.
 */
using System;
using Ixnelix;
using System.Collections.Generic;
using System.Collections;


public class IxnelixSDKAgent : IxnelixSdk.IDelegate
{
	/// <summary>
	/// Refilled wholesale by each marketing message; values are the string forms of the JSON
	/// values.
	/// </summary>
	private Dictionary<string,string> gift = new Dictionary<string, string>();
	
    public Action      OnInstallSuccessHandler;
	public Action<string> OnRegisterNotificationHandler;

    public event Action OnHelpShiftReceive;

    private string _urlString = string.Empty;
    private string _pushToken;    
    public string PushToken
    {
        get
        {
            return _pushToken;
        }
    }

    private bool _initSDK = false;
    public bool InitSDK
    {
        get
        {
            return _initSDK;
        }
    }

    public void OnSdkInstallSuccess(string config)
    {
        _initSDK = true;
        if (OnInstallSuccessHandler != null)
        {
            OnInstallSuccessHandler();
            // Cleared after one call, so a handler assigned before install runs once; one set
            // later runs only if install succeeds again.
            OnInstallSuccessHandler = null;
        }
    }
    

    public string DeepLinkURL { get{ return _urlString;}}
    
    public void ClearDeepLink()
    {
        _urlString = string.Empty;
    }

    public Action OnReveiveDeepLinkHandler;
    public void OnReveiveDeepLinkURL(string urlString)
    {
		// Stored even when empty, so an empty URL clears any earlier link without firing the
		// handler.
		_urlString = urlString;
        if (!string.IsNullOrEmpty(urlString) && OnReveiveDeepLinkHandler != null)
			OnReveiveDeepLinkHandler();
    }

    public void OnSdkInstallError(IxnelixError error)
    {
        D.error("[SdkInstallError]" + error.GetErrorCode());

        long errorCode = error.GetErrorCode();
        // Only code 101 picks the network-error texts; any other code shows the data-error texts.
        bool isNetworkError = (101 == errorCode);
        string title = I2.Loc.ScriptLocalization.Get((!isNetworkError) ? "data_error_title" : "network_error_title");
        string description = I2.Loc.ScriptLocalization.Get((!isNetworkError) ? "data_error_initialization2_description" : "network_error_description");
        NetWorkDetector.Instance.RestartOrQuitGame(description, title, null);
    }
    public void OnReceiveNotificationMessage(string message)
    {
        
       
        if (string.IsNullOrEmpty(message))
		{
            return;
        }
        

		Hashtable hash = Utils.Json2Object(message, true) as Hashtable;
        if (null != hash && hash.ContainsKey("channel") &&  null != hash["channel"])
        {          
            string channel = hash["channel"].ToString();
            // Trimmed so surrounding whitespace still matches a channel constant; an unknown name
            // makes Create return null and the message is dropped.
            channel = channel.Trim();
            NotificationChannel notificationChannel = NotificationChannel.Create(channel);
            if(notificationChannel != null)
            {
                notificationChannel.Execute(hash);
            }
        }
        
    }
    
    public void OnRegisterPushReady(string message)
    {
	    if (string.IsNullOrEmpty(message))
		{
	            return;
	    }

        Hashtable hash = Utils.Json2Object(message, true) as Hashtable;
        if (null != hash && hash.ContainsKey("pushToken") && null != hash["pushToken"])
        {
            // The token changes only when the payload carries one, and the handler receives the
            // new value.
            _pushToken = hash["pushToken"].ToString();
            
            if (OnRegisterNotificationHandler != null)
                OnRegisterNotificationHandler(_pushToken);
        }
    }

	public Dictionary<string,string> Gift
	{
		get { return gift; }
	}

	
	public void OnReceiveMarketingMessage(string message)
	{
		if (string.IsNullOrEmpty(message))
		{
			return;
		}
		Hashtable hash = Utils.Json2Object(message, true) as Hashtable;
		if (hash != null)
		{
			Gift.Clear();
			foreach (object key in hash.Keys)
			{
                // Keys are compared by their string form, so a later key with the same text is
                // skipped and the first value kept.
                if (key != null && !Gift.ContainsKey(key.ToString()))
                    Gift.Add(key.ToString(), Convert.ToString(hash[key]));
			}
		}
	}

    public const string IXNELIX_SDK_NAME = "IxnelixSDK";
    
}
