/*
 * Decodes the score rank reply. AllianceWarRankData.Decode empties its list, reads start_time and
 * the player's score, then walks the "rank" array. Each Hashtable entry becomes an
 * AllianceWarRankItemData, numbered 1, 2, 3… in array order. Entries that are not Hashtables are
 * skipped and use up no rank number. Each item's Decode scales its own score by a config factor.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class AllianceWarRankItemData
{
    public long AllianceId;
    public string AllianceName = String.Empty;
    public string LeaderName = String.Empty;
    public int Rank;
    public long Kingdom;
    public long Score;
    public long AllianceSymbole;
    public long MemberCount;
    public long MaxMemberCount;
    public long Power;
    public string Language = String.Empty;
    public long Ore;
    public long Portrait;

    public void Decode(Hashtable data)
    {
        DB.DatabaseTools.UpdateData(data, "alliance_id", ref AllianceId);
        DB.DatabaseTools.UpdateData(data, "portrait", ref Portrait);
        DB.DatabaseTools.UpdateData(data, "world_id", ref Kingdom);
        DB.DatabaseTools.UpdateData(data, "name", ref AllianceName);
        DB.DatabaseTools.UpdateData(data, "score", ref Score);
        DB.DatabaseTools.UpdateData(data, "symbol_code", ref AllianceSymbole);
        DB.DatabaseTools.UpdateData(data, "alliance_creator", ref LeaderName);
        DB.DatabaseTools.UpdateData(data, "language", ref Language);
        DB.DatabaseTools.UpdateData(data, "member_count", ref MemberCount);
        DB.DatabaseTools.UpdateData(data, "member_max", ref MaxMemberCount);
        DB.DatabaseTools.UpdateData(data, "power", ref Power);
        DB.DatabaseTools.UpdateData(data, "ore", ref Ore);

        // Score is multiplied by "alliance_warfare_score_per_ore" (1 when absent) and truncated by
        // the cast. For example, 7 with factor 0.5 becomes 3. Only item scores are scaled; the
        // player's score in AllianceWarRankData is kept as received.
        double factor = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_score_per_ore", 1);
        Score = (long)(Score * factor);
    }
}

public class AllianceWarRankData
{
    private long _startTime = 0;
    private long _score = 0;

    private List<AllianceWarRankItemData> _allRankItem = new List<AllianceWarRankItemData>();

    public long Score
    {
        get { return _score; }
    }

    public long StartTime
    {
        get { return _startTime; }
    }

    public List<AllianceWarRankItemData> AllRankItemData
    {
        get { return _allRankItem; }
    }

    public void Decode(object data)
    {
        // The list is cleared before the type check, so a reply that is not a Hashtable leaves no
        // rows while _startTime and _score keep their old values.
        _allRankItem.Clear();
        
        var hashTable = data as Hashtable;
        if (hashTable != null)
        {
            DB.DatabaseTools.UpdateData(hashTable, "start_time", ref _startTime);
            DB.DatabaseTools.UpdateData(hashTable, "score", ref _score);

            var rankObj = hashTable["rank"] as ArrayList;
            if(rankObj != null)
            {
                int rank = 1;
                foreach(var r in rankObj)
                {
                    var rankItem = r as Hashtable;

                    if(rankItem != null)
                    {
                        var itemData = new AllianceWarRankItemData();
                        itemData.Decode(rankItem);
                        itemData.Rank = rank;
                        ++rank;

                        _allRankItem.Add(itemData);
                    }
                }
            }
        }
    }
}
