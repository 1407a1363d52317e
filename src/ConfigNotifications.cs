using System.Collections.Generic;

/// <summary>
/// A local notification: its kind (type, which the player can switch off), the localization key
/// of its message and its sound.
/// </summary>
public class NotificationStaticInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "type")]
    public int type;

    [Config(Name = "message")]
    public string message;

    [Config(Name = "sound")]
    public string sound;

    public string LocalMessage
    {
        get { return Utils.XLAT(message); }
    }

    public string LocalSoundName
    {
        get { return sound; }
    }

    /// <summary>
    /// The message with its placeholders filled: the value under "1" replaces the first, and so on.
    /// </summary>
    public string GetLocalMessage(Dictionary<string, string> values)
    {
        return I2.Loc.ScriptLocalization.GetWithPara(message, values, true);
    }
}

public class ConfigNotifications : ConfigTable<NotificationStaticInfo>
{
    public NotificationStaticInfo GetData(string id)
    {
        return GetByID(id);
    }
}
