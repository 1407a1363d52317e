/*
 * Builds a NotificationData from a notification config entry: the config id selects the message,
 * sound and ID, and any extra values fill numbered placeholders in the message.
 * NotificationManager calls CreateData and then sets the remaining fields.
 */
using System.Collections.Generic;
using DB;


public class NotificationFactory
{
    /// <summary>
    /// Created on first read of Instance and kept for the rest of the process.
    /// </summary>
    private static NotificationFactory _instance;

    private NotificationFactory() { }

    public static NotificationFactory Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NotificationFactory();
            }
            return _instance;
        }
    }
    public NotificationData CreateData(string configId, long finishTime, params string[] values)
    {
        NotificationData notification = new NotificationData();

        //Parse Message
        Dictionary<string, string> valueDic = new Dictionary<string, string>();
        // Keys are 1-based positions as strings, so CreateData(id, t, "Farm", "5") produces
        // {"1":"Farm","2":"5"} for GetLocalMessage.
        for (int i = 0; i < values.Length; i++)
        {
            valueDic.Add((i + 1).ToString(), values[i]);
        }

        NotificationStaticInfo staticInfo = ConfigManager.inst.DB_Notifications.GetData(configId);

        string content = string.Empty;
        // With no extra values the plain localized message is used, and the placeholder
        // substitution is skipped.
        if (valueDic.Count > 0) {
            content = staticInfo.GetLocalMessage(valueDic);
        } else {
            content = staticInfo.LocalMessage;
        }


        notification.Message = content;
        notification.SoundName = staticInfo.LocalSoundName;
        // finishTime is a long number of seconds, narrowed to int for RemainTime.
        notification.RemainTime = (int)finishTime;
        notification.ID = staticInfo.ID;
        return notification;
    }


}
