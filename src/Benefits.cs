using System.Collections.Generic;

/// <summary>
/// A benefit column of a config row: an object of property internal id to value,
/// { "101": 0.05, "102": 200 } (a percent property's value is a fraction).
/// </summary>
public class Benefits : ICustomParse
{
    public class BenefitValuePair
    {
        public int internalID;
        public float value;

        public BenefitValuePair(int internalID, float value)
        {
            this.internalID = internalID;
            this.value = value;
        }

        /// <summary>
        /// Null when the property table has no such property.
        /// </summary>
        public PropertyDefinition propertyDefinition
        {
            get { return ConfigManager.inst.DB_Properties[internalID]; }
        }
    }

    public Dictionary<string, float> benefits = new Dictionary<string, float>();

    /// <summary>
    /// Keeps the benefits in property internal id order, so a benefit's position (its slot) is the
    /// same on every load.
    /// </summary>
    public void Parse(object conent)
    {
        Dictionary<string, float> parsed = (Dictionary<string, float>)ConfigParse.ConvertValue(conent, typeof(Dictionary<string, float>));
        List<string> keys = new List<string>(parsed.Keys);
        keys.Sort((a, b) => KeyID(a).CompareTo(KeyID(b)));
        benefits = new Dictionary<string, float>();
        for (int i = 0; i < keys.Count; i++)
            benefits.Add(keys[i], parsed[keys[i]]);
    }

    private static int KeyID(string key)
    {
        int internalID = 0;
        DB.DatabaseTools.UpdateData(key, ref internalID);
        return internalID;
    }

    /// <summary>
    /// A new list on each call, in the order of benefits; skipZero leaves out benefits of value 0.
    /// Keys that are not numbers give property 0.
    /// </summary>
    public List<BenefitValuePair> GetBenefitsPairs(bool skipZero)
    {
        List<BenefitValuePair> list = new List<BenefitValuePair>();
        foreach (KeyValuePair<string, float> pair in benefits)
        {
            if (skipZero && pair.Value == 0)
                continue;
            list.Add(new BenefitValuePair(KeyID(pair.Key), pair.Value));
        }
        return list;
    }
}
