/*
 * One side's lord in a battle report, filled by deserializing the report JSON, so the field names
 * are the payload keys: who the lord is, where the city is, the dragon, the rewards won and the
 * boosts that were active in the battle (benefits: property internal id to value).
 */
using System.Collections;
using System.Collections.Generic;

public class TroopLeader
{
	public string uid;
	public string k;
	public string x;
	public string y;
	public string name;
	public string acronym;
	public string portrait;
	public string icon;
	public int lord_title;
	public Hashtable dragon;
	public Dictionary<string, string> rewards;
	public long kingdom_coin;
	public long dragon_skill_aoe_killed;
	public Dictionary<string, double> benefits;

	/// <summary>
	/// Adds one row per boost whose property is known, with the property's name and its value in
	/// the property's display format.
	/// </summary>
	public void SummarizeBoostDetail(ref List<BoostInfo.Data> boosts)
	{
		if (benefits == null)
			return;
		foreach (KeyValuePair<string, double> benefit in benefits)
		{
			long propertyId = 0;
			DB.DatabaseTools.UpdateData(benefit.Key, ref propertyId);
			PropertyDefinition definition = ConfigManager.inst.DB_Properties[propertyId];
			if (definition == null)
				continue;
			BoostInfo.Data data = new BoostInfo.Data();
			data.name = definition.Name;
			data.value = definition.ConvertToDisplayString(benefit.Value, true);
			boosts.Add(data);
		}
	}
}
