using Ixnelix;

/// <summary>
/// An account bound to the game (Facebook, Google...): its id, name and e-mail on that service,
/// the service as the SDK (AccountType) and the server (Type) name it, when it was bound, and
/// whether the server knows of the binding (IsSyn).
/// </summary>
public class AccountInfo
{
    public string AccountID;
    public IxnelixAccountType AccountType;
    public string AccountName;
    public string AccountEmail;
    public string Type;
    public int CTime;
    public bool IsSyn;
}
