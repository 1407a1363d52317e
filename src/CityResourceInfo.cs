using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The resources a city holds (the "resources" table of the city row: resource name to amount,
/// e.g. "food": 12000).
/// </summary>
public class CityResourceInfo
{
    public enum ResourceType
    {
        FOOD,
        WOOD,
        ORE,
        SILVER,
    }

    private readonly Dictionary<ResourceType, double> m_Amounts = new Dictionary<ResourceType, double>();

    /// <summary>
    /// 0 for a resource the server has not sent.
    /// </summary>
    public double GetCurrentResource(ResourceType type)
    {
        double amount;
        m_Amounts.TryGetValue(type, out amount);
        return amount;
    }

    /// <summary>
    /// Takes the amounts the server sent; resources it did not send keep theirs. True when one
    /// changed.
    /// </summary>
    public bool Decode(Hashtable data)
    {
        if (data == null)
            return false;
        bool changed = false;
        foreach (ResourceType type in System.Enum.GetValues(typeof(ResourceType)))
        {
            double amount = GetCurrentResource(type);
            if (DB.DatabaseTools.UpdateData(data, type.ToString().ToLower(), ref amount))
            {
                m_Amounts[type] = amount;
                changed = true;
            }
        }
        return changed;
    }
}
