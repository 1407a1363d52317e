/*
 * Holds the one client-side copy of the lucky archery state and is the entry point the screens use
 * to reach the server and open related popups. Every server reply that carries state passes
 * through Decode, which fills the shared MarksmanData and then fires onMarksmanDataUpdated.
 * Derived values, such as the refresh price, free-refresh eligibility, shot step and token cost,
 * combine that state with game config tables. Initialize fetches the state and subscribes to
 * payment pushes, and Dispose drops the state and removes that subscription.
 */
using UI;
using UnityEngine;
using DB;
using System;
using System.Collections;
using System.Collections.Generic;


public class MarksmanPayload
{
    private static MarksmanPayload _instance;
    private MarksmanData _tempMarksmanData;
    public Action onMarksmanDataUpdated;

    /// <summary>
    /// Created on first access and kept from then on.
    /// </summary>
    public static MarksmanPayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new MarksmanPayload();
            return _instance;
        }
    }

    /// <summary>
    /// Never returns null: a blank MarksmanData is created if nothing has been decoded yet or after
    /// Dispose.
    /// </summary>
    public MarksmanData TempMarksmanData
    {
        get
        {
            if (_tempMarksmanData == null)
            {
                _tempMarksmanData = new MarksmanData();
            }

            return _tempMarksmanData;
        }
    }

    /**
	 * 当前刷新是否免费
	 */
    public bool IsRefreshFree
    {
        get
        {
            // A price of zero or less makes every refresh free, and RefreshNeedGold returns 0 when
            // its config row is missing.
            if (RefreshNeedGold <= 0)
                return true;
            GameConfigInfo refreshConfig = ConfigManager.inst.DB_GameConfig.GetData("lucky_archer_free_refresh");
            // A refresh is free while the configured free count exceeds the refreshes already
            // used. With 3 free refreshes, a player who has refreshed twice still refreshes for
            // free, and the fourth refresh costs gold.
            if (refreshConfig != null && refreshConfig.ValueInt > TempMarksmanData.RewardRefreshTimes)
            {
                return true;
            }
            return false;
        }
    }

    /**
	 * 刷新所需金币数
	 */
    public int RefreshNeedGold
    {
        get
        {
            GameConfigInfo refreshConfig = ConfigManager.inst.DB_GameConfig.GetData("lucky_archer_refresh_gold");
            if (refreshConfig != null)
            {
                return refreshConfig.ValueInt;
            }
            return 0;
        }
    }

    /**
	 * 当前射击步骤
	 */
    public int CurrentShotStep
    {
        get
        {
            // The step is one past the number of opened rewards: with two rewards opened, the next
            // shot is step 3.
            List<MarksmanData.RewardData> openedRewards = TempMarksmanData.RewardDataList.FindAll((MarksmanData.RewardData x) => x.RewardOpenedStep > 0);
            if (openedRewards != null)
            {
                return openedRewards.Count + 1;
            }
            return 1;
        }
    }

    /**
	 * 当前射击步骤需求道具个数
	 */
    public int NeedPropsCount2Shot
    {
        get
        {
            // Cost rows are keyed by the step as a string. A missing row gives a cost of 0, which
            // IsPropsEnough then treats as affordable.
            LuckyArcherStepCostInfo costInfo = ConfigManager.inst.DB_LuckyArcherStepCost.Get(CurrentShotStep.ToString());
            if (costInfo != null)
            {
                return costInfo.cost;
            }
            return 0;
        }
    }

    /**
	 * 是否道具数量充足
	 */
    public bool IsPropsEnough
    {
        get
        {
            return TempMarksmanData.PropsCount >= NeedPropsCount2Shot;
        }
    }

    public List<LuckyArcherGroupInfo> GetSelectableGroupInfo()
    {
        List<LuckyArcherGroupInfo> ret = new List<LuckyArcherGroupInfo>();
        List<LuckyArcherGroupInfo> allGroupInfo = ConfigManager.inst.DB_LuckyArcherGroup.GetLuckyArcherGroupInfoList();
        if (allGroupInfo != null)
        {
            // Only groups with a positive weight and a non-empty name are offered. A missing
            // config table gives an empty list, not null.
            return allGroupInfo.FindAll((LuckyArcherGroupInfo x) => x.groupWeight > 0 && !string.IsNullOrEmpty(x.GroupName));
        }
        return new List<LuckyArcherGroupInfo>();
    }

    public void Initialize()
    {
        RequestServerData();
        // Pairs with the RemoveEvent in Dispose.
        MessageHub.inst.GetPortByAction("payment_success").AddEvent(OnPushPaymentSuccess);
    }

    public void Dispose()
    {
        // Clearing the state makes the next TempMarksmanData access start from an empty
        // MarksmanData.
        _tempMarksmanData = null;
        MessageHub.inst.GetPortByAction("payment_success").RemoveEvent(OnPushPaymentSuccess);
    }

    public void ShowUnlockMarksmanScene()
    {
        CommonConfirmPopup.Parameter param = new CommonConfirmPopup.Parameter();
        param.title = Utils.XLAT("id_uppercase_confirmation");
        param.content = Utils.XLAT("tavern_lucky_archer_unlock_description");
        param.confirmButtonText = Utils.XLAT("tavern_lucky_archer_unlock_button");
        // Confirming opens the in-app store rather than unlocking anything directly.
        param.onOkayCallback += UnlockMarksmanCallback;
        UIManager.inst.OpenPopup("Marksman/CommonConfirmPopup", param);
    }

    public void ShowMarksmanHelp()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        // The token name fills placeholder "0" of the help text.
        param.Add("0", Instance.TempMarksmanData.PropsName);
        UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter { id = "help_tavern_lucky_archer", descParam = param });
    }

    public void ShowRecordScene()
    {
        UIManager.inst.OpenPopup("Marksman/MarksmanHistoryPopup");
    }

    public void ShowPropsNotEnoughConfirm()
    {
        UIManager.inst.OpenPopup("Marksman/GetMorePropsPopup", new GetMorePropsPopup.Parameter { itemId = TempMarksmanData.PropsId });
    }

    public void ShowMarksmanPickScene()
    {
        UIManager.inst.OpenDlg("Marksman/MarksmanPickDlg", null, true);
    }

    public void ShowFirstMarksmanScene()
    {
        // Fresh state is fetched first, so the choice between the pick and play screens uses the
        // server's view. If the request fails, neither dialog opens.
        RequestServerData((bool ret, object data) =>
        {
            if (ret)
            {
                // A finished round sends the player back to group picking, and an unfinished one
                // resumes play.
                if (TempMarksmanData.OncePlayFinished)
                {
                    UIManager.inst.OpenDlg("Marksman/MarksmanPickDlg", null, true);
                }
                else
                {
                    UIManager.inst.OpenDlg("Marksman/MarksmanPlayDlg", null, true);
                }
            }
        });
    }

    public void StartMarksman(Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);

        MessageHub.inst.GetPortByAction("casino:luckyStart").SendRequest(postData, (ret, data) =>
        {
            if (ret)
            {
                // Decoding happens before the callback runs, so callers read the updated state.
                Decode(data as Hashtable);
            }
            if (callback != null)
            {
                callback(ret, data);
            }
        }, true);
    }

    public void OpenMarksmanByIndex(int index, Action<bool, object> callback = null)
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        // index picks which reward slot to shoot, and it is sent exactly as given.
        postData.Add("index", index);

        MessageHub.inst.GetPortByAction("casino:luckyOpen").SendRequest(postData, (ret, data) =>
        {
            if (ret)
            {
                Decode(data as Hashtable);
            }
            if (callback != null)
            {
                callback(ret, data);
            }
        }, true);
    }

    public void OpenBatchMarksman(Action<bool, object> callback)
    {
        // Sends no payload and does not decode the reply, so callers get the raw result and must
        // refresh state themselves.
        MessageHub.inst.GetPortByAction("casino:luckyBatchOpen").SendRequest(null, (ret, data) =>
        {
            if (callback != null)
            {
                callback(ret, data);
            }
        }, true);
    }

    public void RefreshMarksmanRewards(long groupId = -1, bool restart = false, Action<bool, object> callback = null)
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        // Only positive ids are sent, so both the default -1 and the 0 the pick dialog passes when
        // no group is chosen leave group_id out.
        if (groupId > 0)
        {
            postData.Add("group_id", groupId);
        }
        if (restart)
        {
            // restart adds the start flag, and the pick dialog always passes false.
            postData.Add("start", 1);
        }

        MessageHub.inst.GetPortByAction("casino:luckyRefresh").SendRequest(postData, (ret, data) =>
        {
            if (ret)
            {
                Decode(data as Hashtable);
            }
            if (callback != null)
            {
                callback(ret, data);
            }
        }, true);
    }

    public void RequestServerData(Action<bool, object> callback = null)
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);

        // With a callback the request goes through SendRequest. Without one it goes through
        // SendLoader, and the reply is only decoded.
        if (callback != null)
        {
            MessageHub.inst.GetPortByAction("casino:getLuckyInfo").SendRequest(postData, (ret, data) =>
                {
                    if (ret)
                    {
                        Decode(data as Hashtable);
                    }
                    if (callback != null)
                    {
                        callback(ret, data);
                    }
                }, true);
        }
        else
        {
            MessageHub.inst.GetPortByAction("casino:getLuckyInfo").SendLoader(postData, (ret, data) =>
                {
                    if (ret)
                    {
                        Decode(data as Hashtable);
                    }
                }, false, false);
        }
    }

    public void FeedMarksmanTexture(UITexture texture, string textureImagePath)
    {
        // The last path segment is compared with the loaded texture's name, so a texture already
        // showing that image is not built again.
        string[] imageName = textureImagePath.Split('/');
        if (texture == null || imageName == null)
            return;
        if (texture.mainTexture == null || texture.mainTexture.name != imageName[imageName.Length - 1])
        {
            BuilderFactory.Instance.HandyBuild(texture, textureImagePath, null, true, true);
        }
    }

    /** 解锁回调 */
    private void UnlockMarksmanCallback()
    {
        // The unlock is sold through the store, and the unlocked state arrives later through
        // OnPushPaymentSuccess.
        OperationTrace.TraceClickGetMoreButton("Marksman/MarksmanPickDlg");
        Utils.ShowIAPStore(null);
    }

    public void Decode(Hashtable data)
    {
        if (_tempMarksmanData == null)
        {
            _tempMarksmanData = new MarksmanData();
        }
        // Listeners are notified only after decoding, so they see the new state.
        _tempMarksmanData.Decode(data);
        if (onMarksmanDataUpdated != null)
        {
            onMarksmanDataUpdated();
        }
    }

    private void OnPushPaymentSuccess(object result)
    {
        // Any successful payment push marks the feature as open on the client, without fetching
        // state again.
        TempMarksmanData.CanMarksmanOpen = true;
    }
}
