/// <summary>
/// What the U8 channel SDK needs to start a payment: the product, its price, and the player's
/// server and role; extension is passed through to the payment server.
/// </summary>
public class U8PayParams
{
    public string productId;
    public string productName;
    public string productDesc;
    public int price;
    public int buyNum;
    public string serverId;
    public string serverName;
    public string roleId;
    public string roleName;
    public int roleLevel;
    public string vip;
    public string extension;

    public override string ToString()
    {
        return Utils.Object2Json(this);
    }
}
