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
    /// A review can be asked for only where the game has a review link.
    /// </summary>
    public bool CanRecommend()
    {
        GameStaticInfo info = GetCurrentGame();
        return info != null && !string.IsNullOrEmpty(info.CommentLink);
    }
}
