using System.Collections.Generic;

/// <summary>
/// An active hero skill: the talent it belongs to (skillId) and the place (slotIndex, from 1) it
/// takes in the quick skill bar.
/// </summary>
public class HeroTalentActiveInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "skill_id")]
    public long skillId;

    [Config(Name = "slot_index")]
    public int slotIndex;
}

public class ConfigHeroTalentActive : ConfigTable<HeroTalentActiveInfo>
{
    private Dictionary<int, HeroTalentActiveInfo> _bySlot = new Dictionary<int, HeroTalentActiveInfo>();

    /// <summary>
    /// Places in the quick skill bar: the highest slot index.
    /// </summary>
    public int slotCount { get; private set; }

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _bySlot.Clear();
        slotCount = 0;
        List<HeroTalentActiveInfo> rows = GetRows();
        for (int i = 0; i < rows.Count; i++)
        {
            _bySlot[rows[i].slotIndex] = rows[i];
            if (rows[i].slotIndex > slotCount)
                slotCount = rows[i].slotIndex;
        }
    }

    // The lookups give null when there is no such skill.

    public HeroTalentActiveInfo GetItem(long internalId)
    {
        return GetByInternalID(internalId);
    }

    public HeroTalentActiveInfo GetSkillBySlotIndex(int slotIndex)
    {
        HeroTalentActiveInfo info;
        _bySlot.TryGetValue(slotIndex, out info);
        return info;
    }
}
