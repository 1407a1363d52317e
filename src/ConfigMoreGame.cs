using System.Collections.Generic;

/// <summary>
/// A game of the publisher, keyed by its channel; the row of the running channel is this game,
/// and its CommentLink is where players review it.
/// </summary>
public class GameStaticInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "channel")]
    public string channel;

    [Config(Name = "comment_link")]
    public string CommentLink;

    [Config(Name = "name")]
    public string Name;

    [Config(Name = "description")]
    public string Description;

    [Config(Name = "image")]
    public string Image;

    [Config(Name = "link")]
    public string Link;

    public string ImagePath
    {
        get { return "Texture/MoreGame/" + Image; }
    }

    public string LocalName
    {
        get { return Utils.XLAT(Name); }
    }

    public string LocalDesc
    {
        get { return Utils.XLAT(Description); }
    }
}

public class ConfigMoreGame : ConfigTable<GameStaticInfo>
{
    /// <summary>
    /// The row of the running channel, or null.
    /// </summary>
    public GameStaticInfo GetCurrentGame()
    {
        string channel = CustomDefine.GetChannel();
        foreach (GameStaticInfo info in m_DataByInternalID.Values)
        {
            if (info.channel == channel)
                return info;
        }
        return null;
    }

    /// <summary>
    /// The publisher's other games to show: every row but the running channel's one that has a
    /// link, in table order.
    /// </summary>
    public List<GameStaticInfo> GetCurrentData()
    {
        string channel = CustomDefine.GetChannel();
        List<GameStaticInfo> result = new List<GameStaticInfo>();
        foreach (GameStaticInfo info in m_DataByInternalID.Values)
        {
            if (info.channel != channel && !string.IsNullOrEmpty(info.Link))
                result.Add(info);
        }
        result.Sort((x, y) => x.internalId.CompareTo(y.internalId));
        return result;
    }

    /// <summary>
    /// A review can be asked for only where the game has a review link.
    /// </summary>
    public bool CanRecommend()
    {
        GameStaticInfo info = GetCurrentGame();
        return info != null && !string.IsNullOrEmpty(info.CommentLink);
    }
}
