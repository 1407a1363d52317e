/// <summary>
/// Two origin kinds, Normal as 0 and Share as 1.
/// </summary>
public enum FromType
{ 
    Normal,
    Share
}   
