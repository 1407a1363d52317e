using System.Collections.Generic;

/// <summary>
/// A benefit sold in the Merlin tower's shop (a config row) for magic: the floor it is sold on, its
/// type (MerlinTowerBenefitItemRender.BenefitType: a benefit used at once, or march capacity), the
/// benefits it gives, or for march capacity its description, icon and size (param_1), and its price.
/// </summary>
public class MagicTowerShopInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "magic_tower_main_id")]
    public long MagicTowerMainId;

    [Config(Name = "type")]
    public int type;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits Benefits;

    [Config(Name = "description")]
    public string description;

    [Config(Name = "icon")]
    public string icon;

    [Config(Name = "param_1")]
    public float param1;

    [Config(Name = "price")]
    public int price;
}

public class ConfigMagicTowerShop : ConfigTable<MagicTowerShopInfo>
{
    /// <summary>
    /// Null for an unknown benefit.
    /// </summary>
    public MagicTowerShopInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The benefits sold on the floor of the level, in internal id order.
    /// </summary>
    public List<MagicTowerShopInfo> GetWithLayer(int layer)
    {
        List<MagicTowerShopInfo> rows = GetRows();
        List<MagicTowerShopInfo> list = new List<MagicTowerShopInfo>();
        for (int i = 0; i < rows.Count; i++)
        {
            MagicTowerMainInfo floor = ConfigManager.inst.DB_MagicTowerMain.GetData(rows[i].MagicTowerMainId);
            if (floor != null && floor.Level == layer)
                list.Add(rows[i]);
        }
        return list;
    }
}
