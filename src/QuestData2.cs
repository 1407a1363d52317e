using System.Collections;
using DB;

/// <summary>
/// One of the player's quests (table "quest"), keyed by QuestID, the id of its quest config.
/// Status 1: done, its reward waits to be claimed.
/// </summary>
public class QuestData2 : BaseData
{
    public long QuestID;
    public int Status;
    public long Progress;
    private BasePresent _present;

    public override bool Decode(Hashtable data, long updateTime)
    {
        if (!base.Decode(data, updateTime))
            return false;
        bool changed = false;
        changed |= DatabaseTools.UpdateData(data, "quest_id", ref QuestID);
        changed |= DatabaseTools.UpdateData(data, "status", ref Status);
        changed |= DatabaseTools.UpdateData(data, "progress", ref Progress);
        return changed;
    }

    public QuestInfo Info
    {
        get { return ConfigManager.inst.DB_Quest.GetData(QuestID); }
    }

    /// <summary>
    /// The progress toward the quest's goal.
    /// </summary>
    public BasePresent Present
    {
        get
        {
            if (_present == null)
                _present = new BasePresent(System.Math.Max(1, Info.Value), () => Progress);
            return _present;
        }
    }
}
