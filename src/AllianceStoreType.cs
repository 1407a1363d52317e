/// <summary>
/// Two alliance store kinds: Fund is 0 and Honor is 1.
/// </summary>
public enum AllianceStoreType
{
    Fund,
    Honor
};
