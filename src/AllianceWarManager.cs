using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The alliance's wars (rallies) and their log. What it keeps comes with the alliance war screens;
/// at the start of a game it has nothing to load. LoadDatas asks the server for the rallies
/// against or by the alliance and the fallen knight marches on it; LoadLogs pages through the
/// log of finished wars.
/// </summary>
public class AllianceWarManager
{
    /// <summary>
    /// One rally of the list: how many troops stand on each side.
    /// </summary>
    public class WarData
    {
        public long rallyId;
        public long rallyCount;
        public long defenseCount;
    }

    /// <summary>
    /// A fallen knight march on the alliance: the knight (the NPC owning the march) and the troops
    /// defending its target.
    /// </summary>
    public class KnightWarData
    {
        public long marchId;
        public NPC_Info knightInfo;
        public long defenseCount;
    }

    /// <summary>
    /// One side of a logged war.
    /// </summary>
    public class LogSide
    {
        public string allianceTag = string.Empty;
        public string name = string.Empty;
        public long k;
    }

    /// <summary>
    /// A finished war: whether the alliance started it, whether it won, both sides and when it
    /// ended.
    /// </summary>
    public class LogData
    {
        public bool isStarter;
        public bool isAllyWin;
        public LogSide ally = new LogSide();
        public LogSide enemy = new LogSide();
        public long endTime;
    }

    private Dictionary<long, WarData> _wars = new Dictionary<long, WarData>();

    public List<KnightWarData> knightMarches = new List<KnightWarData>();

    /// <summary>
    /// Raised when a load of the wars has replaced the lists.
    /// </summary>
    public event Action onDataLoaded;

    /// <summary>
    /// The logs loaded so far, newest first.
    /// </summary>
    public List<LogData> logs = new List<LogData>();

    /// <summary>
    /// Where the next page of logs starts: the number of logs loaded.
    /// </summary>
    public long lastLogIndex;

    public void OnGameModeReady()
    {
    }

    /// <summary>
    /// The rally's entry, or null when the last load did not list it.
    /// </summary>
    public WarData GetData(long rallyId)
    {
        WarData data;
        _wars.TryGetValue(rallyId, out data);
        return data;
    }

    public KnightWarData GetKnightWarData(long marchId)
    {
        for (int i = 0; i < knightMarches.Count; i++)
        {
            if (knightMarches[i].marchId == marchId)
                return knightMarches[i];
        }
        return null;
    }

    /// <summary>
    /// Asks for the alliance's wars again and replaces the lists with the answer.
    /// </summary>
    public void LoadDatas()
    {
        if (PlayerData.inst.allianceId == 0)
            return;
        MessageHub.inst.GetPortByAction("Alliance:loadAllianceWar").SendRequest(
            Utils.Hash("uid", PlayerData.inst.uid, "alliance_id", PlayerData.inst.allianceId), OnDatasLoaded, false);
    }

    /// <summary>
    /// The rally detail shown may have changed (a march sent back): the wars are loaded again.
    /// </summary>
    public void RequestRefreshRallyDetail()
    {
        LoadDatas();
    }

    private void OnDatasLoaded(bool ret, object orgData)
    {
        Hashtable data = orgData as Hashtable;
        if (!ret || data == null)
            return;
        _wars.Clear();
        ArrayList rallies = data["rally"] as ArrayList;
        if (rallies != null)
        {
            for (int i = 0; i < rallies.Count; i++)
            {
                Hashtable row = rallies[i] as Hashtable;
                WarData war = new WarData();
                DatabaseTools.UpdateData(row, "rally_id", ref war.rallyId);
                DatabaseTools.UpdateData(row, "rally_count", ref war.rallyCount);
                DatabaseTools.UpdateData(row, "defense_count", ref war.defenseCount);
                _wars[war.rallyId] = war;
            }
        }
        knightMarches.Clear();
        ArrayList knights = data["knight"] as ArrayList;
        if (knights != null)
        {
            for (int i = 0; i < knights.Count; i++)
            {
                Hashtable row = knights[i] as Hashtable;
                KnightWarData knight = new KnightWarData();
                DatabaseTools.UpdateData(row, "march_id", ref knight.marchId);
                DatabaseTools.UpdateData(row, "defense_count", ref knight.defenseCount);
                MarchData march = DBManager.inst.DB_March.Get(knight.marchId);
                if (march != null)
                    knight.knightInfo = ConfigManager.inst.DB_NPC.GetDataByUid(march.ownerUid);
                if (knight.knightInfo != null)
                    knightMarches.Add(knight);
            }
        }
        if (onDataLoaded != null)
            onDataLoaded();
    }

    /// <summary>
    /// Loads the page of logs starting at index; index 0 starts the list again. callback runs once
    /// the page is in.
    /// </summary>
    public void LoadLogs(long index, Action callback)
    {
        MessageHub.inst.GetPortByAction("Alliance:loadAllianceWarLog").SendRequest(
            Utils.Hash("uid", PlayerData.inst.uid, "alliance_id", PlayerData.inst.allianceId, "index", index),
            (ret, orgData) =>
            {
                if (!ret)
                    return;
                if (index == 0)
                    logs.Clear();
                ArrayList rows = orgData as ArrayList;
                if (rows == null && orgData is Hashtable)
                    rows = (orgData as Hashtable)["logs"] as ArrayList;
                if (rows != null)
                {
                    for (int i = 0; i < rows.Count; i++)
                        logs.Add(DecodeLog(rows[i] as Hashtable));
                }
                lastLogIndex = logs.Count;
                if (callback != null)
                    callback();
            }, false);
    }

    private static LogData DecodeLog(Hashtable row)
    {
        LogData log = new LogData();
        DatabaseTools.UpdateData(row, "is_starter", ref log.isStarter);
        DatabaseTools.UpdateData(row, "is_win", ref log.isAllyWin);
        DatabaseTools.UpdateData(row, "end_time", ref log.endTime);
        DecodeSide(row["ally"] as Hashtable, log.ally);
        DecodeSide(row["enemy"] as Hashtable, log.enemy);
        return log;
    }

    private static void DecodeSide(Hashtable row, LogSide side)
    {
        DatabaseTools.UpdateData(row, "alliance_tag", ref side.allianceTag);
        DatabaseTools.UpdateData(row, "name", ref side.name);
        DatabaseTools.UpdateData(row, "k", ref side.k);
    }
}
