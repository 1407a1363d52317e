/*
 * Two Unity UI components for the dice event, both reading the shared
 * DicePayload.Instance.TempDiceData. The popup shows top-up and daily-score reward progress and
 * sends claim requests. After a successful claim it decodes the reply, redraws, plays a collect
 * effect and then calls an optional handler. The HUD subscribes to a per-second event while it is
 * enabled. Each tick it refreshes a countdown and a badge count, and it shows or hides the
 * entrance node along with a themed effect prefab that is reloaded only when the theme name
 * changes.
 */
#region APIs

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UI;
using I2.Loc;

#endregion
public class DiceFreeRewardPopup : Popup
{
    /// <summary>
    /// Carries the optional callback that runs after each successful claim. OnShow reads it only
    /// when the parameter it receives is of this type.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public Action freeClaimedHandler;
    }

    // top part
    public UILabel freeRewardHint;
    public UILabel totalTopupGoldAmount;
    public UILabel collectedItemCount;
    public UILabel remainedItemCount;
    public UIButton topupButton;
    public UIButton topupClaimButton;

    // bottom part
    public UILabel dailyRequiredHint;
    public UILabel dailyRewardItemCount;
    public UIButton dailyRewardClaimButton;
    public UIButton dailyRewardGotoButton;

    public UITexture freeRewardTexture;
    public UITexture dailyRewardItemTexture;

    /// <summary>
    /// Remaining top-up claims cached by the last UpdateUI. It decides which of the two top-up
    /// buttons is visible.
    /// </summary>
    private long _remainedClaim;

    private Action _freeClaimedHandler;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // A null parameter, or one of another type, leaves the handler from an earlier show in
        // place, because the field is not cleared.
        var param = orgParam as Parameter;
        if (param != null)
        {
            _freeClaimedHandler = param.freeClaimedHandler;
        }

        UpdateUI();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnTopupBtnPressed()
    {
        OperationTrace.TraceClickGetMoreButton(name);

        // The popup closes before the store opens.
        OnCloseBtnPressed();

        // open gold exchange page
        Utils.ShowIAPStore(null);
    }

    public void OnTopupClaimBtnPressed()
    {
        CollectReward(0);
    }

    public void OnDailyGotoBtnPressed()
    {
        // Daily quests are refreshed on the server first. The popup closes and the activities
        // popup opens only when the request succeeds; on failure nothing changes.
        RequestManager.inst.SendRequest("Quest:refreshDailyQuest", null, (ret, data) =>
        {
            if (ret)
            {
                OnCloseBtnPressed();
                UIManager.inst.OpenPopup("DailyActivy/DailyActiviesPopup", null);
            }
        });
    }

    public void OnDailyClaimBtnPressed()
    {
        CollectReward(1);
    }

    /// <summary>
    /// A type of 0 is the top-up claim and 1 is the daily claim; these are the values the two claim
    /// buttons pass. A failed request leaves both the data and the UI unchanged.
    /// </summary>
    private void CollectReward(int type)
    {
        // call back end
        var hashtable = new Hashtable();
        hashtable.Add("uid", PlayerData.inst.uid);
        hashtable.Add("type", type);
        RequestManager.inst.SendRequest("casino:crapsClaim", hashtable, (ret, data) =>
        {
            if (ret)
            {
                // The top-up claim takes the draws that were claimable before it; UpdateUI reads the
                // counts the server just returned.
                long claimed = DicePayload.Instance.TempDiceData.RemainedGoldClaim;
                DicePayload.Instance.TempDiceData.Decode(data as Hashtable);
                UpdateUI();

                // For a top-up claim the effect shows the count read before decoding; for example,
                // 3 claimable draws shows 3. For a daily claim it passes RemainedGoldClaim as it
                // stands after the decode.
                DicePayload.Instance.ShowCollectEffect(DicePayload.Instance.TempDiceData.PropsId, (int)(type == 0 ? claimed : DicePayload.Instance.TempDiceData.RemainedGoldClaim));

                // The handler runs only after the redraw and the effect.
                if (_freeClaimedHandler != null)
                {
                    _freeClaimedHandler();
                }
            }
        });
    }

    private void UpdateUI()
    {
        // With no data, every label keeps its previous text.
        if (DicePayload.Instance.TempDiceData == null) return;

        // top part
        var param = new Dictionary<string, string>();
        var currentTotalGold = DicePayload.Instance.TempDiceData.GetTargetItemGold;
        var requiredItemNumber = DicePayload.Instance.TempDiceData.GetTargetItemGoldNumber;

        param.Add("0", currentTotalGold.ToString());
        param.Add("1", requiredItemNumber.ToString());
        // The dictionary keys "0" and "1" fill the numbered placeholders of the localized text.
        // The same dictionary is cleared and reused for each label.
        freeRewardHint.text = ScriptLocalization.GetWithPara("tavern_dice_gold_topup_tip", param, true);

        param.Clear();
        param.Add("0", Utils.FormatThousands(DicePayload.Instance.TempDiceData.CurrentGold.ToString()));
        totalTopupGoldAmount.text = ScriptLocalization.GetWithPara("event_lucky_draw_gold_topup_num", param, true);

        param.Clear();
        param.Add("0", DicePayload.Instance.TempDiceData.GoldClaimNumber.ToString());
        collectedItemCount.text = ScriptLocalization.GetWithPara("event_lucky_draw_draws_taken", param, true);

        _remainedClaim = DicePayload.Instance.TempDiceData.RemainedGoldClaim;
        param.Clear();
        // A negative remaining count is shown as 0; for example, -2 displays "0".
        param.Add("0", (_remainedClaim > 0 ? _remainedClaim : 0).ToString());
        remainedItemCount.text = ScriptLocalization.GetWithPara("event_lucky_draw_draws_remaining", param, true);

        // While claims remain, the claim button replaces the top-up (get more) button.
        if (_remainedClaim > 0)
        {
            NGUITools.SetActive(topupButton.gameObject, false);
            NGUITools.SetActive(topupClaimButton.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(topupButton.gameObject, true);
            NGUITools.SetActive(topupClaimButton.gameObject, false);
        }

        // Bottom part
        var currentScore = DicePayload.Instance.TempDiceData.CurrentDailyScore.ToString();
        var requiredScore = DicePayload.Instance.TempDiceData.GetItemDailyScore.ToString();
        // For example, a current score of 40 against 100 required gives "40/100".
        var scoreString = currentScore + "/" + requiredScore;

        param.Clear();
        param.Add("0", scoreString);
        dailyRequiredHint.text = ScriptLocalization.GetWithPara("event_lucky_draw_daily_reward_tip", param, true);

        dailyRewardItemCount.text = DicePayload.Instance.TempDiceData.GetItemDailyNumber.ToString();

        // Below the required score, the goto button is shown. At or above it, the claim button is
        // shown, and it is disabled once the daily reward has been claimed.
        if (DicePayload.Instance.TempDiceData.CurrentDailyScore < DicePayload.Instance.TempDiceData.GetItemDailyScore)
        {
            NGUITools.SetActive(dailyRewardClaimButton.gameObject, false);
            NGUITools.SetActive(dailyRewardGotoButton.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(dailyRewardClaimButton.gameObject, true);
            NGUITools.SetActive(dailyRewardGotoButton.gameObject, false);

            if (DicePayload.Instance.TempDiceData.DailyIsClaim)
            {
                dailyRewardClaimButton.isEnabled = false;
            }
            else
            {
                dailyRewardClaimButton.isEnabled = true;
            }
        }

        // Both textures load the same props image path.
        MarksmanPayload.Instance.FeedMarksmanTexture(freeRewardTexture, DicePayload.Instance.TempDiceData.PropsImagePath);
        MarksmanPayload.Instance.FeedMarksmanTexture(dailyRewardItemTexture, DicePayload.Instance.TempDiceData.PropsImagePath);
    }
}
public class DiceHUD : MonoBehaviour
{
	#region Inspectors
    /// <summary>
    /// Prefix joined to the theme name; for example, "dice_theme_entrance_2" loads
    /// "Prefab/Dice/dice_theme_entrance_2".
    /// </summary>
    private const string vfxPath = "Prefab/Dice/";

	public GameObject rootNode;
    public UILabel remainTime;
    #endregion

    private GameObject vfxObj;
    /// <summary>
    /// Name of the effect currently loaded, with empty meaning none. SetVFX compares against it to
    /// skip reloading.
    /// </summary>
    private string vfxName = string.Empty;
    private UILabel _diceExchangeRewardCount;

    void OnEnable()
    {
        // Removing the handler before adding it keeps one subscription even if OnEnable runs again
        // without OnDisable.
        Oscillator.Instance.secondEvent -= OnSecondEvent;
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }
    void OnDisable()
    {
        Oscillator.Instance.secondEvent -= OnSecondEvent;
    }
    void Start()
    {
        // The badge label is optional. If this child path is missing, UpdateRedPoint does nothing.
        Transform counterTs = this.transform.FindChild("DiceBtn/BadgeBkg/Counter");
        if(counterTs)
        {
            _diceExchangeRewardCount = counterTs.GetComponent<UILabel>();
        }

        UpdateRedPoint();
    }

    void UpdateRedPoint()
    {
        if(_diceExchangeRewardCount)
        {
            _diceExchangeRewardCount.text = DicePayload.Instance.TempDiceData.CanExchangeRewardCount.ToString();
            // The badge's parent object is hidden when the exchangeable count is zero.
            NGUITools.SetActive(_diceExchangeRewardCount.transform.parent.gameObject, DicePayload.Instance.TempDiceData.CanExchangeRewardCount > 0);
        }
    }

    void OnSecondEvent(int time)
	{
        UpdateUI();
        UpdateRedPoint();
	}

    private void UpdateUI()
    {
        if( remainTime != null )
        {
            // Difference between the event end time and the current server timestamp, formatted by
            // Utils.FormatTime.
            var timer = DicePayload.Instance.TempDiceData.EndTime - NetServerTime.inst.ServerTimestamp;
            remainTime.text = Utils.FormatTime(timer, true, false, true);
        }

        if (DicePayload.Instance.EntranceShow)
		{
			NGUITools.SetActive(rootNode, true);
            SetVFX(DicePayload.Instance.Theme);
        }
        else
		{
			// The node is deactivated only when it is active in the hierarchy.
			if (rootNode.activeInHierarchy)
				NGUITools.SetActive(rootNode, false);

            DeleteVFX();
		}
    }

    private void SetVFX(string vfxUsedName)
    {
        // The name check stops the per-second calls from reinstantiating the effect. If loading
        // fails, vfxName still holds the new name, so no retry happens until the theme changes or
        // DeleteVFX clears it.
        if( vfxName != vfxUsedName )
        {
            DeleteVFX();
            vfxName = vfxUsedName;
            vfxObj = AssetManager.Instance.HandyLoad(vfxPath + vfxName, typeof(GameObject)) as GameObject;
            if (vfxObj != null)
            {
                // HandyLoad returns the prefab. The instance is parented under rootNode with zero
                // offset and unit scale.
                vfxObj = GameObject.Instantiate(vfxObj) as GameObject;
                vfxObj.transform.parent = rootNode.transform;
                vfxObj.transform.localPosition = Vector3.zero;
                vfxObj.transform.localScale = Vector3.one;
            }
        }
    }

    private void DeleteVFX()
    {
        // Clearing the name lets the next SetVFX load again, even for the same theme.
        vfxName = string.Empty;
        if(vfxObj != null)
        {
            Destroy(vfxObj);
            vfxObj = null;
        }
    }

    public void OnEntranceClicked()
    {
        // The dice dialog opens only after the server data request succeeds.
        DicePayload.Instance.ShowDiceScene();
        OperationTrace.TraceClick(ClickArea.Dice);
    }
}
