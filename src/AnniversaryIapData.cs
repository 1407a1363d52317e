/*
 * Holds an anniversary top-up state decoded from a Hashtable: gold paid, props already received,
 * and a map from package id to count. Decode refreshes the two counters and rebuilds the package
 * map on each call. CanReceivePropsNum combines the paid gold with the rates on
 * AnniversaryIapPayload to derive how many props are still claimable.
 */
using System.Collections;
using System.Collections.Generic;

public class AnniversaryIapData
{
    public class Param
    {
        public const string PACKAGE_LIST = "package_list";
        public const string PAY_GOLD_NUM = "pay_gold";
        public const string HAVE_RECEIVED_PROPS_NUM = "have_to_receive";
    }

    private long _payGoldNum = 0;
    private long _haveReceivedPropsNum = 0;
    private Dictionary<long, long> _packageDict = new Dictionary<long, long>();

    public long PayGoldNum { get { return _payGoldNum; } }

    public long HaveReceivedPropsNum { get { return _haveReceivedPropsNum; } }

    /// <summary>
    /// Integer division counts only whole top-up steps. For example, paid 2500, step 1000, return 5
    /// and received 3 gives 2500/1000 = 2, times 5 = 10, minus 3 = 7. A step of zero yields 0
    /// instead of dividing by zero.
    /// </summary>
    public long CanReceivePropsNum            
    {
        get 
        {
            long num = 0;
            if (AnniversaryIapPayload.Instance.TopupGoldNumber != 0)
            {
                num = _payGoldNum / AnniversaryIapPayload.Instance.TopupGoldNumber * AnniversaryIapPayload.Instance.TopupGoldReturnNumber - _haveReceivedPropsNum; 
            }

            return num;

        }
    }

    public Dictionary<long, long> PackageDict { get { return _packageDict; } }


    

    public void Decode(Hashtable data)
    {
        // A null table leaves every previous value untouched.
        if (data == null)
            return;


        DB.DatabaseTools.UpdateData(data, Param.PAY_GOLD_NUM, ref _payGoldNum);
        DB.DatabaseTools.UpdateData(data, Param.HAVE_RECEIVED_PROPS_NUM, ref _haveReceivedPropsNum);

        // Cleared before the list check, so a table without package_list leaves the map empty
        // rather than stale.
        _packageDict.Clear();
        if (data.ContainsKey(Param.PACKAGE_LIST))
        {
            ArrayList package_list_array = data[Param.PACKAGE_LIST] as ArrayList;

            if (package_list_array != null)
            {
                for (int i = 0; i < package_list_array.Count; i++)
                {
                    Hashtable package_list_info = package_list_array[i] as Hashtable;
                    if (package_list_info != null)
                    {
                        // A missing or unparsable pid or number stays 0, because TryParse writes 0
                        // on failure, so all such entries map to id 0.
                        long iap_id = 0;
                        long num = 0;
                        if (package_list_info.ContainsKey("pid"))
                        {
                            long.TryParse(package_list_info["pid"].ToString(), out iap_id);
                        }

                        if (package_list_info.ContainsKey("number"))
                        {
                            long.TryParse(package_list_info["number"].ToString(), out num);
                        }

                        // On a duplicate id the first entry wins, and later ones are dropped
                        // instead of throwing from Add.
                        if (!_packageDict.ContainsKey(iap_id))
                        {
                            _packageDict.Add(iap_id, num);
                        }
                    }
                }
            }
        }
    }
}
