/*
 * Drives the dice screen. It reads chip counts, costs, free flags and the reward board from
 * DicePayload.Instance, draws them, and sends roll and refresh requests back through the same
 * payload. A roll callback parses the server's reward list and spins both dice to the last
 * result's faces. After a short wait it either opens the ten-roll results popup or plays the
 * collect effect for a single roll. Reward board slots come from a pool and go back to it whenever
 * the board is rebuilt or the dialog hides, while the last dice faces survive hide and show.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class DicePlayDlg : Dialog
{
    [SerializeField]
    GameObject _itemPrefab;
    [SerializeField]
    UILabel _labelTitle;
    [SerializeField]
    UILabel _labelPropsCount;
    [SerializeField]
    UITexture _textureProps;
    [SerializeField]
    UILabel[] _labelRewardNumerals;
    [SerializeField]
    UITexture _textureNpc;
    [SerializeField]
    UIButton _buttonRefresh;
    [SerializeField]
    UIButton _buttonRefreshFree;
    [SerializeField]
    UIButton _buttonPlayOne;
    [SerializeField]
    UIButton _buttonPlayOneFree;
    [SerializeField]
    UIButton _buttonPlayTen;
    [SerializeField]
    UILabel _labelRefreshCost;
    [SerializeField]
    UILabel _labelPlayOneCost;
    [SerializeField]
    UILabel _labelPlayTenCost;
    [SerializeField]
    UILabel _labelScore;
    [SerializeField]
    UITexture _texturePlayOneProps;
    [SerializeField]
    UITexture _texturePlayTenProps;
    [SerializeField]
    Transform[] _iconRewardNodes;
    [SerializeField]
    Animator _leftDiceAnimator;
    [SerializeField]
    Animator _rightDiceAnimator;
    [SerializeField]
    GameObject _scoreHintNode;
    [SerializeField]
    GameObject _freeRewardHintNode;

    /// <summary>
    /// Normal colours of the cost labels, captured in OnShow so ShowMainContent can switch back
    /// from red once the player can afford the action.
    /// </summary>
    Color _refreshCostTextColor;
    Color _dicePlayCostTextColor;

    /// <summary>
    /// Live reward slots keyed by board position, which is the index into _iconRewardNodes; filled
    /// by ShowRewardContent and emptied by ClearData.
    /// </summary>
    Dictionary<int, DiceRewardSlot> _itemDict = new Dictionary<int, DiceRewardSlot>();
    GameObjectPool _itemPool = new GameObjectPool();

    /// <summary>
    /// Animator state names indexed by die face minus one, so face 4 plays "2_4" on the left die
    /// and "1_4" on the right.
    /// </summary>
    string[] LEFT_DICE_STATES = new string[] { "2_1", "2_2", "2_3", "2_4", "2_5", "2_6" };
    string[] RIGHT_DICE_STATES = new string[] { "1_1", "1_2", "1_3", "1_4", "1_5", "1_6" };

    /// <summary>
    /// Zero-based face indices of the dice as last shown; -1 means no face has been chosen yet.
    /// </summary>
    private int _firstLeftDiceNum = -1;
    private long _firstRightDiceNum = -1;
    private Dictionary<string, string> _scoreParam = new Dictionary<string, string>();
    /// <summary>
    /// Cleared on the first ShowMainContent call so the chip and NPC textures are loaded once per
    /// instance; OnHide does not reset it.
    /// </summary>
    private bool _doOnce = true;
    /// <summary>
    /// Blocks another ten-roll request while one is pending; set back only by ResetPlayTenStatus,
    /// which runs in OnShow and when the ten-roll results popup finishes.
    /// </summary>
    private bool _canPlayTen = true;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // Random faces are picked only on the first show; later shows keep the faces the last roll
        // left.
        if (_firstLeftDiceNum < 0 || _firstRightDiceNum < 0) 
        {
            _firstLeftDiceNum = NGUITools.RandomRange(0, 5);
            _firstRightDiceNum = NGUITools.RandomRange(0, 5);
        }

        // Captured before UpdateUI, which may turn these labels red.
        _refreshCostTextColor = _labelRefreshCost.color;
        _dicePlayCostTextColor = _labelPlayOneCost.color;

        ResetPlayTenStatus();
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        // Returns the reward slots to the pool so the next show rebuilds the board from current
        // data.
        ClearData();
    }

    void Start()
    {
        var viewport = GetComponentInChildren<UIViewport>();
        if (null != viewport)
        {
            viewport.sourceCamera = UIManager.inst.ui2DCamera;
        }
    }

    public void OnPropsBuyPressed()
    {
        OperationTrace.TraceClickGetMoreButton(name);
        Utils.ShowIAPStore(null);
    }
    
    public void OnFreeRewardPressed()
    {
        UIManager.inst.OpenPopup("Dice/DiceFreeRewardPopup", new DiceFreeRewardPopup.Parameter
        {
            freeClaimedHandler = () => 
            {
                // A claimed free reward changes counts and the free-reward hint, so the main
                // content is redrawn while the score text is left as it is.
                ShowMainContent(false);
            }
        });
    }

    public void OnRefreshPressed()
    {
        // A free refresh needs no gold; when it is neither free nor affordable, the store opens
        // directly instead of the insufficient-items popup.
        if (DicePayload.Instance.IsRefreshFree || DicePayload.Instance.HasEnoughGold2Refresh)
        {
            DicePayload.Instance.RefreshDiceData((ret, data) =>
            {
                if (ret)
                {
                    // Only after the server confirms are the labels and the reward board rebuilt
                    // from the refreshed payload data.
                    RefreshRewards();
                }
            });
        }
        else 
        {
            OnPropsBuyPressed();
        }
    }
    
    public void OnRewardViewPressed()
    {
        UIManager.inst.OpenPopup("Dice/DiceAllRewardPopup", null);
    }
    
    public void OnScorePressed()
    {
        UIManager.inst.OpenPopup("Dice/DicePointExchangePopup", new DicePointExchangePopup.Parameter
        {
            onPanelHide = () =>
            {
                // Exchanging in the points popup can change the score, so the score text and its
                // hint are redrawn when that popup hides.
                ShowMainContent(true);
            }
        });
    }
    
    public void OnOnePlayPressed()
    {
        // A free single roll skips the chip check.
        if (DicePayload.Instance.IsDiceOneFree || DicePayload.Instance.TempDiceData.PropsCount >= DicePayload.Instance.DiceOneCost)
        {
           PlayDice(1);
        }
        else 
        {
            ShowGetMore();
        }
    }

    public void OnTenPlayPressed()
    {
        // Ten rolls have no free variant and always need DiceTenCost chips.
        if (DicePayload.Instance.TempDiceData.PropsCount >= DicePayload.Instance.DiceTenCost)
        {
            if (_canPlayTen)
            {
                // The button and flag are cleared before the request, so repeated taps cannot send
                // several ten-roll requests.
                _buttonPlayTen.isEnabled = _canPlayTen = false;
                PlayDice(10);
            }
        }
        else
        {
            ShowGetMore();
        }
    }
    
    /// <summary>
    /// Sends the roll request. On success, the callback turns the server's "reward" list into
    /// RewardData objects and is the only place the dice animation and the collect effect start.
    /// </summary>
    private void PlayDice(int playCount)
    {
        DicePayload.Instance.PlayDice(playCount, (ret, data) =>
        {
            bool resultsShown = false;
            if (ret && data != null)
            {
                var hashtable = data as Hashtable;
                if (hashtable != null && hashtable.ContainsKey("reward"))
                {
                    var list = hashtable["reward"] as ArrayList;
                    if (list != null)
                    {
                        List<DiceData.RewardData> rewardDataList = new List<DiceData.RewardData>();
                        for (int i = 0; i < list.Count; i++)
                        {
                            rewardDataList.Add(new DiceData.RewardData(list[i] as Hashtable));                            
                        }

                        if (rewardDataList.Count > 0)
                        {
                            // The last reward decides the faces: the left face comes from the
                            // payload's mapping and the right face is its Multiple, so a last
                            // reward with Multiple 3 shows 3 on the right die.
                            ShowDiceAnimation(DicePayload.Instance.GetLeftDiceNum(rewardDataList[rewardDataList.Count - 1]),
                                rewardDataList[rewardDataList.Count - 1].Multiple);

                            StartCoroutine(ShowCollectEffect(rewardDataList, playCount));
                            resultsShown = true;
                        }
                    }
                }

                // Counts and costs update at once, but the score text is left for the collect path
                // to update later; this runs on any successful reply with data, even when no
                // rewards were parsed.
                ShowMainContent(false);
            }
            // Ten rolls with no results popup to finish them free the ten-roll button again.
            if (!resultsShown && playCount > 1)
            {
                ResetPlayTenStatus();
            }
        });
    }
    
    private void ShowDiceAnimation(int leftDiceNum, long rightDiceNum)
    {
        // A face outside 1..6 would index past the state arrays, so such results leave the dice as
        // they are.
        if (leftDiceNum <= 0 || leftDiceNum > 6 || rightDiceNum <= 0 || rightDiceNum > 6)
        {
            return;
        }

        var leftDiceTransform = _leftDiceAnimator.transform;
        var rightDiceTransform = _rightDiceAnimator.transform;

        var leftLocalRotation = leftDiceTransform.localRotation;
        var rightLocalRotation = rightDiceTransform.localRotation;

        // Each die gets a random spin about its z axis so repeated rolls do not land at the same
        // angle.
        leftDiceTransform.localRotation = Quaternion.Euler(leftLocalRotation.x, leftLocalRotation.y, NGUITools.RandomRange(-180, 180));
        rightDiceTransform.localRotation = Quaternion.Euler(rightLocalRotation.x, rightLocalRotation.y, NGUITools.RandomRange(-180, 180));

        // Stored zero-based so ShowDiceContent can show the same faces on the next show; face 3
        // becomes index 2.
        _firstLeftDiceNum = leftDiceNum - 1;
        _firstRightDiceNum = rightDiceNum - 1;

        // Normalized time 0 starts the roll animation from its beginning.
        _leftDiceAnimator.Play(LEFT_DICE_STATES[_firstLeftDiceNum], 0, 0f);
        _rightDiceAnimator.Play(RIGHT_DICE_STATES[_firstRightDiceNum], 0, 0f);
        
        AudioManager.Instance.StopAndPlaySound("sfx_city_dice_roll");
    }
    
    IEnumerator ShowCollectEffect(List<DiceData.RewardData> rewardDataList, int playedCount)
    {
        // Waits one frame, then lets the roll animation play before any popup or effect covers it.
        yield return null;
        
        // Ten rolls wait 0.9 s and a single roll waits 1 s.
        var delay = playedCount > 1 ? 0.9f : 1f;
        yield return new WaitForSeconds(delay);
        
        AudioManager.Instance.StopSound("sfx_city_dice_roll");

        if (playedCount > 1)
        {
            // Other popups are closed so the ten-roll results popup is the only one open.
            UIManager.inst.CloseAllPopup();
            UIManager.inst.OpenPopup("Dice/DiceTenWinPopup", new DiceTenWinPopup.Parameter
            {
                rewardDataList = rewardDataList,
                onTenWinFinished = () => 
                {
                    ResetPlayTenStatus();
                    ShowMainContent();
                },
                onPlayTenDice = OnTenPlayPressed
            });
        }
        else 
        {
            // PlayDice starts this coroutine only with a non-empty list, so index 0 exists.
            DiceData.RewardData tmpRewardData = rewardDataList[0];
            if (tmpRewardData != null)
            {
                if (tmpRewardData.IsRewardScore)
                {
                    List<RewardScoreInfo.Data> tmpScoreList = new List<RewardScoreInfo.Data>();
                    // One collect entry is made per multiple, so a reward of Amount 50 with
                    // Multiple 3 flies in as three entries of 50.
                    for (int i = 0; i < tmpRewardData.Multiple; i++)
                    {
                        RewardScoreInfo.Data tmpData = new RewardScoreInfo.Data();                    
                        tmpData.framePath = "Texture/ItemIcons/dice_score_frame";
                        tmpData.score = tmpRewardData.Amount;
                        tmpScoreList.Add(tmpData);
                    }
                    DicePayload.Instance.ShowCollectEffect(tmpScoreList);
                    // The score label is refreshed 2.5 s later, after the score effect has played.
                    StartCoroutine(UpdateScoreText());
                }
                else
                {
                    List<Item2RewardInfo.Data> tmpRewardList = new List<Item2RewardInfo.Data>();
                    for (int i = 0; i < tmpRewardData.Multiple; i++)
                    {
                        Item2RewardInfo.Data tmpData = new Item2RewardInfo.Data();                    
                        tmpData.itemid = tmpRewardData.ItemId;
                        tmpData.count = tmpRewardData.Amount;
                        tmpRewardList.Add(tmpData);
                    }
                    DicePayload.Instance.ShowCollectEffect(tmpRewardList);
                }
            }
        }
    }

    private void ResetPlayTenStatus()
    {
        _buttonPlayTen.isEnabled = _canPlayTen = true;
    }

    private IEnumerator UpdateScoreText()
    {
        yield return new WaitForSeconds(2.5f);
        ShowMainContent();
    }

    private void ShowGetMore()
    {
        // Offers the store through a confirm popup whose confirm button runs OnPropsBuyPressed.
        UIManager.inst.OpenPopup("Marksman/CommonConfirmPopup", new CommonConfirmPopup.Parameter
        {
            title = Utils.XLAT("id_uppercase_insufficient_items"),
            content = Utils.XLAT("tavern_dice_insufficient_chips_description"),
            confirmButtonText = Utils.XLAT("id_uppercase_get_more"),
            onOkayCallback = OnPropsBuyPressed
        });
    }

    /// <summary>
    /// Used after a board refresh; the dice keep their faces, so only the labels and rewards are
    /// redrawn.
    /// </summary>
    private void RefreshRewards()
    {
        ShowMainContent();
        ShowRewardContent();
    }

    private void UpdateUI() 
    {
        ShowMainContent();
        ShowRewardContent();
        ShowDiceContent();
    }
    
    #region UI

    /// <summary>
    /// Redraws labels, costs and button variants from DicePayload.Instance. Passing false leaves
    /// the score label and its hint unchanged, so a score change can appear only after its effect.
    /// </summary>
    private void ShowMainContent(bool updateScoreText=true)
    {
        _labelTitle.text = DicePayload.Instance.Title;
        _labelPropsCount.text = Utils.FormatThousands(DicePayload.Instance.TempDiceData.PropsCount.ToString());

        if (_doOnce)
        {
            _doOnce = false;
            MarksmanPayload.Instance.FeedMarksmanTexture(_textureProps, DicePayload.Instance.TempDiceData.PropsImagePath);
            MarksmanPayload.Instance.FeedMarksmanTexture(_textureNpc, "Texture/GUI_Textures/dock-1");
            MarksmanPayload.Instance.FeedMarksmanTexture(_texturePlayOneProps, DicePayload.Instance.TempDiceData.PropsImagePath);
            MarksmanPayload.Instance.FeedMarksmanTexture(_texturePlayTenProps, DicePayload.Instance.TempDiceData.PropsImagePath);
        }

        _labelRefreshCost.text = DicePayload.Instance.RefreshCost.ToString();
        _labelPlayOneCost.text = DicePayload.Instance.DiceOneCost.ToString();
        _labelPlayTenCost.text = DicePayload.Instance.DiceTenCost.ToString();

        // A cost turns red whenever the player cannot afford it, and otherwise returns to the
        // colour captured in OnShow.
        _labelRefreshCost.color = DicePayload.Instance.HasEnoughGold2Refresh ? _refreshCostTextColor : Color.red;
        _labelPlayOneCost.color = DicePayload.Instance.HasEnoughProps2PlayOne ? _dicePlayCostTextColor : Color.red;
        _labelPlayTenCost.color = DicePayload.Instance.HasEnoughProps2PlayTen ? _dicePlayCostTextColor : Color.red;

        if (updateScoreText) 
        {
            // The dictionary is reused between calls, so it is cleared before the "0" placeholder
            // is added again.
            _scoreParam.Clear();
            _scoreParam.Add("0", Utils.FormatThousands(DicePayload.Instance.TempDiceData.Score.ToString()));
            _labelScore.text = I2.Loc.ScriptLocalization.GetWithPara("id_uppercase_score_num", _scoreParam);
            NGUITools.SetActive(_scoreHintNode, DicePayload.Instance.HasRewardCollectByScore);
        }

        // Each free/paid pair shows exactly one button, chosen by the same flag.
        NGUITools.SetActive(_buttonRefresh.gameObject, !DicePayload.Instance.IsRefreshFree);
        NGUITools.SetActive(_buttonRefreshFree.gameObject, DicePayload.Instance.IsRefreshFree);

        NGUITools.SetActive(_buttonPlayOne.gameObject, !DicePayload.Instance.IsDiceOneFree);
        NGUITools.SetActive(_buttonPlayOneFree.gameObject, DicePayload.Instance.IsDiceOneFree);

        NGUITools.SetActive(_freeRewardHintNode, DicePayload.Instance.TempDiceData.HasFreeReward);
    }

    private void ShowRewardContent()
    {
        for (int i = 0; i < _labelRewardNumerals.Length; i++) 
        {
            _labelRewardNumerals[i].text = Utils.GetRomaNumeralsBelowTen(i + 1);
        }

        // Existing slots go back to the pool before the board is rebuilt.
        ClearData();
        for (int i = 0; i < _iconRewardNodes.Length; i++) 
        {
            // Positions missing from RewardsDict leave their node empty, so rewards at 0, 1 and 3
            // leave node 2 without a slot.
            if(DicePayload.Instance.TempDiceData.RewardsDict.ContainsKey(i))
            {
                DiceData.RewardData rewardData = DicePayload.Instance.TempDiceData.RewardsDict[i];
                DiceRewardSlot diceRewardSlot = CreateItemRenderer(rewardData, _iconRewardNodes[i]);                
                _itemDict.Add(i, diceRewardSlot);
            }
        }
    }

    private void ShowDiceContent() 
    {
        if (_firstLeftDiceNum >= 0 && _firstRightDiceNum >= 0)
        {
            // Normalized time 1 jumps to the end of each animation, showing the stored faces
            // without a roll.
            _leftDiceAnimator.Play(LEFT_DICE_STATES[_firstLeftDiceNum], 0, 1f);
            _rightDiceAnimator.Play(RIGHT_DICE_STATES[_firstRightDiceNum], 0, 1f);
        }        
    }

    private void ClearData()
    {
        foreach (var item in _itemDict)
        {
            var go = item.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }

        _itemDict.Clear();
        _itemPool.Clear();
    }

    DiceRewardSlot CreateItemRenderer(DiceData.RewardData rewardData, Transform parent)
    {
        // The pool is initialised with each slot's own parent, since every board position has a
        // different parent node.
        _itemPool.Initialize(_itemPrefab, parent.gameObject);
        var go = _itemPool.AddChild(parent.gameObject);
        go.SetActive(true);

        var slot = go.GetComponent<DiceRewardSlot>();
        slot.SetData(rewardData);

        return slot;
    }
    #endregion
}
