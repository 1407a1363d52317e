/// <summary>
/// The benefit properties, looked up by internal id (benefit columns hold it) or by id
/// ("prop_march_capacity_percent"). Null when there is no such property.
/// </summary>
public class ConfigProperties : ConfigTable<PropertyDefinition>
{
    public PropertyDefinition this[long internalId]
    {
        get { return GetByInternalID(internalId); }
    }

    public PropertyDefinition this[string id]
    {
        get { return GetByID(id); }
    }
}
