/// <summary>
/// Messages the game posts to a chat channel on the player's behalf.
/// </summary>
public static class ChatMessageManager
{
    /// <summary>
    /// Tells the player's alliance channel that the player asks for a resource; resourceKey is the
    /// resource's localisation key ("id_food").
    /// </summary>
    public static void SendTradeMessage(string resourceKey)
    {
        long allianceId = PlayerData.inst.allianceId;
        if (allianceId == 0)
            return;
        PushManager.inst.SendGroup(ServerConst.str_chat_json_key, allianceId, Utils.Hash(ServerConst.str_chat_value_channel_alliance_id, allianceId, "text", resourceKey));
    }
}
