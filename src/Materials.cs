using System.Collections.Generic;

/// <summary>
/// A materials column of a config row: an object of item internal id to the amount needed,
/// { "30001": 2, "30002": 1 }.
/// </summary>
public class Materials : ICustomParse
{
    public class MaterialElement
    {
        public long internalID;
        public long amount;

        public MaterialElement(long internalID, long amount)
        {
            this.internalID = internalID;
            this.amount = amount;
        }
    }

    public Dictionary<string, long> materials = new Dictionary<string, long>();

    public void Parse(object conent)
    {
        materials = (Dictionary<string, long>)ConfigParse.ConvertValue(conent, typeof(Dictionary<string, long>));
    }

    /// <summary>
    /// A new list on each call; keys that are not numbers give item id 0.
    /// </summary>
    public List<MaterialElement> GetMaterials()
    {
        List<MaterialElement> list = new List<MaterialElement>();
        foreach (KeyValuePair<string, long> pair in materials)
        {
            long internalID = 0;
            DB.DatabaseTools.UpdateData(pair.Key, ref internalID);
            list.Add(new MaterialElement(internalID, pair.Value));
        }
        return list;
    }
}
