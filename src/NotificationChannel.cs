/*
 * Base type for push notification handlers: Create maps a channel name to a new handler subclass,
 * and callers then run Execute with the parsed payload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotificationChannel
{
    public const string HELP_SHIFT = "helpshift";
    public const string GCM = "gcm_message";
    public const string APNS = "apns_message";
    public const string ADJUST_TRACKER = "adjust_tracker";
    public const string ADJUST = "adjust";

    private static Dictionary<string,int> cdk;
  
    /// <summary>
    /// The default ignores the payload; subclasses override it.
    /// </summary>
    public virtual void Execute(Hashtable content)
    {
    }
        
    /// <summary>
    /// Matching is exact and case-sensitive; an unknown or null name returns null, so callers must
    /// check before calling Execute. Each call builds a new instance.
    /// </summary>
    public static NotificationChannel Create(string channel)
    {
        NotificationChannel notificationChannel = null;
        switch(channel)
        {
        case HELP_SHIFT:
            notificationChannel = new HelpShiftChannel();
            break;
        case GCM:
            notificationChannel = new GCMChannel();
            break;
        case APNS:
            notificationChannel = new APNSChannel();
            break;
        case ADJUST_TRACKER:
            notificationChannel = new AdjustTrackerChannel();
            break;
        case ADJUST:	
	        notificationChannel = new  AdjustChannel();
            break;
        default:
            break;
        }
        return notificationChannel;

    }
}
