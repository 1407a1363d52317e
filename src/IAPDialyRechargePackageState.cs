/*
 * Today's purchase status: whether every pack is bought, and the raw list of bought pack ids from
 * the server.
 */
using System.Collections;

public class IAPDialyRechargePackageState
{ 
    public bool all;
    public ArrayList bought;

    public void Decode(Hashtable data)
    {
        DB.DatabaseTools.UpdateData(data, "all", ref all);

        if(data.Contains("bought"))
        {
            bought = data["bought"] as ArrayList;
        }
    }
}
