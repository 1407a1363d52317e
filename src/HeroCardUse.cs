/*
 * Uses a hero card by sending its item id to the server. On success, the lucky-draw dialog opens
 * for the first hero in the returned payload.
 */
using UnityEngine;
using System.Collections;
using UI;

/// <summary>
/// 打开"招贤令"时打开英雄招募界面
/// </summary>
public class HeroCardUse : ItemBaseUse
{
    public HeroCardUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

    public HeroCardUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

    private static System.Action<bool, object> dkh;
    protected override void CustomUse(System.Action<bool, object> resultHandler)
    {
        //1. 发起请求获取随机英雄数据。
        Hashtable param = new Hashtable();
        param.Add("item_id", Info.internalId);

        MessageHub.inst.GetPortByAction("Legend:openHeroCard").SendRequest(param, (result, data) =>
        {
            if (result)
            {
                HeroRecruitPayload payload = new HeroRecruitPayload();
                // HeroRecruitPayload parses the server data into a list, and only its first entry
                // is shown.
                payload.Initialize(data);
                var list = payload.GetPayloadData();
                //打开界面播动画。
                if (list != null && list[0] != null)
                {
                    // Nothing opens when the request fails, the list is null or its first entry is
                    // null.
                    HeroRecruitLuckyDrawDialog.Parameter tempParam = new HeroRecruitLuckyDrawDialog.Parameter();
                    tempParam.heroPayload = list[0];
                    // The dialog opens with its button hidden and a fresh HeroRecruitDataGold.
                    tempParam.showButton = false;
                    tempParam.heroRecruitData = new HeroRecruitDataGold();
                    UIManager.inst.OpenDlg("HeroCard/HeroRecruitLuckyDrawDialog", tempParam);
                }
            }
        },true);
    }
}
