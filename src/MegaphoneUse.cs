/*
 * Megaphone item use that sends no use request: CustomUse opens the chat dialog on the kingdom
 * channel with the megaphone input enabled, and resultHandler is not called.
 */
using UnityEngine;
using System;
using Chat;
using I2.Loc;
using UI;

public class MegaphoneUse : ItemBaseUse
{
    public MegaphoneUse(long id,bool isShopItem=false) : base(id,isShopItem)
    { }

    public MegaphoneUse(string id, bool isShopItem = false) : base(id, isShopItem)
    { }

    protected override void CustomUse(Action<bool, object> resultHandler)
    {
        ChatDlg.Parameter p = new ChatDlg.Parameter();
        p.channelType = ChatDlg.Parameter.ChannelType.kingdom;
        p.isOpenMegaphone = true;
        UIManager.inst.OpenDlg("ChatDlg", p, true, true, true);
    }
}
