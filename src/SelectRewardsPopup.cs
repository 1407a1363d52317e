/*
 * Lets the player fill reward slots for up to three grades of the tavern wheel and submit them as
 * one ordered list. OnOpen reads any earlier selection and a completion callback, loads each
 * grade's reward choices for the current wheel group, then shows the first tab. Each grade has its
 * own RewardSelectionRender, and when one fills, OnBoothFullHandler moves the player to another
 * grade that still has space. SetRewardsPool submits only when every grade is full: it merges the
 * picks into AllSelections, records them for tracking and sends them to the server, and on success
 * passes them to the callback and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
/// <summary>
/// 酒馆转盘_抽奖池
/// </summary>
public class SelectRewardsPopup : Popup
{
    /// <summary>
    /// rewards is the earlier selection as main entry ids, or null when there is none;
    /// SelectionCompleteHandler receives the submitted list.
    /// </summary>
    public class Parameter : PopupParameter
    {
        public List<long> rewards;
        public Action<List<long>> SelectionCompleteHandler;
    }

    private const string ADD = "tavern_chance_confirm_add_name";
    private const string TOAST_POLL_NOT_FULL = "toast_tavern_wheel_pool_empty";
    private const string HELP_DIS = "help_tavern_chance_description";
    private const string ROULETTE_CLOSED = "tavern_chance_closed_description";

    public UILabel setRewardsPoolLabel;
    public UIButtonBar buttonBar;
    public RewardSelectionRender gradeOne;
    public RewardSelectionRender gradeTwo;
    public RewardSelectionRender gradeThree;

    private RewardSelectionRender currentGrade; 
    private RewardSelectionRender nextGrade;

    private Action<List<long>> selectionCompleteHandler; 
    private List<long> haveSelected;

    /// <summary>
    /// rewardsMap, mainRewardsMap, maxCountList and gradeList are indexed by a grade's position in
    /// ascending grade order, which is also the tab index; gradeMap is keyed by grade number.
    /// </summary>
    private Dictionary<int, List<Reward>> rewardsMap = new Dictionary<int, List<Reward>>();
    private Dictionary<int, List<MainRewardMap>> mainRewardsMap = new Dictionary<int, List<MainRewardMap>>();
    private Dictionary<int, RewardSelectionRender> gradeMap = new Dictionary<int, RewardSelectionRender>();
    private List<int> maxCountList = new List<int>();
    private List<int> gradeList = new List<int>();
    private List<long> AllSelections = new List<long>();
    private List<int> originalOrder = new List<int>();
    /// <summary>
    /// Set by AreAllGradesFull to the tab index of the first grade it finds not full, and read
    /// right after that call.
    /// </summary>
    private int minGradeWithoutFull; 

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        Parameter param = orgParam as Parameter;
        // Without a Parameter nothing is initialized, including the event handlers.
        if (null == param)
        {
            return;
        }

        haveSelected = param.rewards;
        selectionCompleteHandler = param.SelectionCompleteHandler;

        // RecordOriginalOrder needs haveSelected, which is assigned above, and InitData must fill
        // gradeList and maxCountList before UpdateUI reads them for the tab labels.
        RecordOriginalOrder();
        AddEventHandler();
        InitData();
        UpdateUI();
        SetDefaultTab();
    }

    private void InitData()
    {
        GetAllGradesRewards();
        InitGradeMap();
    }

    private void UpdateUI()
    {
        UpdateTabLabels();
        SetDefaultTab();
        setRewardsPoolLabel.text = Utils.XLAT(ADD);
    }

    private void InitGradeMap()
    {
        // Grade numbers 1 to 3 are fixed to the three renderers, and each renderer's Grade is set
        // to match its key.
        gradeMap.Add(1, gradeOne);
        gradeMap.Add(2, gradeTwo);
        gradeMap.Add(3, gradeThree);

        var enumerator = gradeMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.Grade = enumerator.Current.Key;
        }
    }

    private void UpdateTabLabels()
    {
        for (int index = 0; index < gradeList.Count; ++index)
        {
            if (gradeMap.ContainsKey(gradeList[index]))
            {
                RewardSelectionRender selection = gradeMap[gradeList[index]];
                // With an earlier selection, every tab title shows its grade as filled, with the
                // count equal to the maximum; otherwise it shows zero of the maximum.
                if (null != haveSelected)
                {
                    selection.RefreshTabTitles(gradeList[index], maxCountList[index], maxCountList[index]);
                }
                else
                {
                    selection.RefreshTabTitles(gradeList[index], 0, maxCountList[index]);
                }
            }
        }
    }

    private void SetDefaultTab()
    {
        buttonBar.SelectedIndex = 0;

    }

    private void AddEventHandler()
    {
        buttonBar.OnSelectedHandler += OnTabSelectedHandler;

        gradeOne.OnBoothFullHandler += OnBoothFullHandler;
        gradeTwo.OnBoothFullHandler += OnBoothFullHandler;
        gradeThree.OnBoothFullHandler += OnBoothFullHandler;
    }

    /// <summary>
    /// 按照grade id顺序塞
    /// </summary>
    public void GetAllGradesRewards()
    {
        // A GroupId of 0 loads nothing, leaving every list and map empty.
        if (0 != RoulettePayload.Instance.GroupId)
        {
            long groupId = RoulettePayload.Instance.GroupId;

            List<TavernWheelGradeInfo> gradesWithSameGroupId = ConfigManager.inst.DB_TavernWheelGrade.GetGradesWithGroupId(groupId);
            // Grades arrive sorted ascending, so index 0 is the lowest grade; the rewards of each
            // grade's main entries are kept both plain and paired with their main entry ids.
            for (int index = 0; index < gradesWithSameGroupId.Count; ++index)
            {
                long gradeId = gradesWithSameGroupId[index].internalId;
                List<TavernWheelMainInfo> mains = ConfigManager.inst.DB_TavernWheelMain.GetMainWithGradeId(gradeId);
                
                List<Reward> rewards = new List<Reward>();
                List<MainRewardMap> mainRewards = new List<MainRewardMap>();
                for (int i = 0; i < mains.Count; ++i)
                {
                    rewards.Add(mains[i].rewards);
                    MainRewardMap rewardmap = new MainRewardMap();
                    rewardmap.mainId = mains[i].internalId;
                    rewardmap.rewards = mains[i].rewards;
                    mainRewards.Add(rewardmap);
                }
                rewardsMap.Add(index, rewards);
                mainRewardsMap.Add(index, mainRewards);
                // num becomes the maximum count shown on this grade's tab and passed to Show.
                maxCountList.Add(gradesWithSameGroupId[index].num);
                gradeList.Add(gradesWithSameGroupId[index].grade);
            }
        }
    }
    
    private void OnTabSelectedHandler(int index)
    {
        // While the wheel is paused or closed, a toast is shown and the current renderer stays as
        // it is.
        if (RoulettePayload.Instance.IsRoulettePaused || RoulettePayload.Instance.IsRouletteClose)
        {
            UIManager.inst.toast.Show(Utils.XLAT(ROULETTE_CLOSED), null, 3.0f, false);
            return;
        }
        
        List<Reward> rewards = null;
        if (rewardsMap.ContainsKey(index))
        {
            rewards = rewardsMap[index];
        }

        List<MainRewardMap> mainRewards = null;
        if (mainRewardsMap.ContainsKey(index))
        {
            mainRewards = mainRewardsMap[index];
        }
        
        // Tab indexes 0, 1 and 2 map to gradeOne, gradeTwo and gradeThree; the previous renderer
        // is hidden only when the tab actually changes.
        switch (index)
        {
            case 0:
                nextGrade = gradeOne;
                break;
            case 1:
                nextGrade = gradeTwo;
                break;
            case 2:
                nextGrade = gradeThree;
                break;
        }

        if (null == currentGrade)
        {
            currentGrade = nextGrade;
        }
        else
        {
            if (currentGrade != nextGrade)
            {
                currentGrade.Hide();
                currentGrade = nextGrade;
            }
        }

        int grade = gradeList[index];
        if (null == haveSelected)
        {
            currentGrade.Show(rewards, mainRewards, maxCountList[index], grade);
        }
        else
        {
            currentGrade.Show(haveSelected, rewards, mainRewards, maxCountList[index], grade);
        }
    }


    /// <summary>
    /// Walks the grades from highest to lowest, skipping the one that just filled. If a grade other
    /// than 1 filled, the first non-full grade found is selected. If grade 1 filled, the loop keeps
    /// going and the lowest non-full grade wins. Example: with grades 1, 2 and 3, if grade 2 fills
    /// while 3 has space, grade 3's tab opens; if grade 1 fills while 2 and 3 have space, 3 is seen
    /// first, then 2 replaces it and grade 2's tab opens.
    /// </summary>
    private void OnBoothFullHandler(RewardSelectionRender render)
    {
        // grade 3 -> grade 2 -> grade 1
        RewardSelectionRender lowestUnfullGrade = null;
        for (int index = gradeList.Count - 1; index >= 0; index--)
        {
            if (render.Grade != gradeList[index])
            {
                if(gradeMap.ContainsKey(gradeList[index]))
                {
                    RewardSelectionRender otherRenderer = gradeMap[gradeList[index]];
                    if (!otherRenderer.isBoothPanelFull())
                    {
                        if(render.Grade == 1)
                        {
                            lowestUnfullGrade = otherRenderer;
                            continue;
                        }
                        buttonBar.SelectedIndex = otherRenderer.Index;
                        break;
                    }
                }
            }
        }

        if(null != lowestUnfullGrade)
        {
            buttonBar.SelectedIndex = lowestUnfullGrade.Index;
        }
    }

    /// <summary>
    /// Returns true when every mapped grade is full, and an empty grade list also counts as full.
    /// At the first non-full grade in ascending order, it stores that grade's tab index in
    /// minGradeWithoutFull and stops.
    /// </summary>
    private bool AreAllGradesFull()
    {
        bool allFull = true;
        for (int index = 0; index < gradeList.Count; ++index)
        {
            if (gradeMap.ContainsKey(gradeList[index]))
            {
                RewardSelectionRender render = gradeMap[gradeList[index]];
                if (!render.isBoothPanelFull())
                {
                    allFull = false;
                    minGradeWithoutFull = render.Index; 
                    break;
                }
            }
        }
        return allFull;
    }

    /// <summary>
    /// Keeps the grade of each previously selected main entry in its original order; ids missing
    /// from the config are skipped, so this list can be shorter than haveSelected.
    /// </summary>
    private void RecordOriginalOrder()
    {
        if (null != haveSelected)
        {
            for (int index = 0; index < haveSelected.Count; index ++)
            {
                TavernWheelMainInfo mainInfo = ConfigManager.inst.DB_TavernWheelMain.Get(haveSelected[index]);
                if (null != mainInfo)
                {
                    TavernWheelGradeInfo gradeInfo = ConfigManager.inst.DB_TavernWheelGrade.Get(mainInfo.gradeId);
                    originalOrder.Add(gradeInfo.grade);
                }
            }
        }
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        RemoveEventHandler();

        gradeOne.Release();
        gradeTwo.Release();
        gradeThree.Release();
    }

    private void RemoveEventHandler()
    {
        buttonBar.OnSelectedHandler -= OnTabSelectedHandler;

        gradeOne.OnBoothFullHandler -= OnBoothFullHandler;
        gradeTwo.OnBoothFullHandler -= OnBoothFullHandler;
        gradeThree.OnBoothFullHandler -= OnBoothFullHandler;
    }

    public void SetRewardsPool()
    {
        if (RoulettePayload.Instance.IsRoulettePaused || RoulettePayload.Instance.IsRouletteClose)
        {
            UIManager.inst.toast.Show(Utils.XLAT(ROULETTE_CLOSED), null, 3.0f, false);
            return;
        }
        
        // Merging must come before the request, since SendSetRewardsRequest posts AllSelections.
        if (AreAllGradesFull())
        {
            MergeAllGradesRewards();
            TraceRecord();
            SendSetRewardsRequest(OnSetRewardCallback);
        }
        else if (! currentGrade.isBoothPanelFull())
        {
            UIManager.inst.toast.Show(Utils.XLAT(TOAST_POLL_NOT_FULL), null, 3.0f, false);
        }
        else
        {
            // Here the current tab is full, so the player is moved to the lowest non-full grade
            // found by AreAllGradesFull.
            UIManager.inst.toast.Show(Utils.XLAT(TOAST_POLL_NOT_FULL), null, 3.0f, false);
            buttonBar.SelectedIndex = minGradeWithoutFull;
        }
    }

    /// <summary>
    /// 依序由高向低merge每階層已選
    /// </summary>
    private void MergeAllGradesRewards()
    {
        List<long> selectedListRawData = new List<long>();

        // Picks are gathered from the highest grade down, so the raw list starts with the top
        // grade's selections.
        for (int index = gradeList.Count - 1; index >= 0; index--)
        {
            if (gradeMap.ContainsKey(gradeList[index]))
            {
                RewardSelectionRender render = gradeMap[gradeList[index]];
                selectedListRawData.AddRange(render.SelectedItems);
            }
        }

        if (null != haveSelected)
        {
            // With an earlier selection, the new picks are rearranged to follow its grade pattern;
            // if nothing could be matched, the raw order is kept.
            List<long> newOrder = GetNewOrderedRewards(selectedListRawData);
            if (newOrder.Count > 0)
            {
                AllSelections.AddRange(newOrder);
            }
            else
            {
                AllSelections.AddRange(selectedListRawData);
            }
        }
        else
        {
            // Otherwise the list is shuffled: the first pick stays first, and each later slot
            // takes a random remaining entry. Random.Range with int bounds excludes the upper
            // bound, so seed is always a valid index. Example: raw [a, b, c] gives a first, then b
            // or c at random, then the other.
            for (int index = 0, end = selectedListRawData.Count; index < end; ++index)
            {
                // random a seed to get a random index
                int seed = 0;
                if (index > 0)
                {
                    seed = UnityEngine.Random.Range(0, selectedListRawData.Count);
                }
                AllSelections.Add(selectedListRawData[seed]);
                selectedListRawData.RemoveAt(seed);
            }
        }
    }

    /// <summary>
    /// Builds a tracking record keyed by grade number, where each grade holds 1-based slot
    /// positions mapped to the first item id of that slot's reward; slots without a positive item
    /// id are left out.
    /// </summary>
    private void TraceRecord()
    {
        Hashtable data = new Hashtable();
        for (int index = 0; index <= gradeList.Count - 1; ++index)
        {
            if (gradeMap.ContainsKey(gradeList[index]))
            {
                RewardSelectionRender render = gradeMap[gradeList[index]];
                string key = gradeList[index].ToString();
                data[key] = null;
                Hashtable ht = new Hashtable();
                for (int i = 0; i < render.SelectedItems.Count; i ++)
                {
                    TavernWheelMainInfo mainInfo = ConfigManager.inst.DB_TavernWheelMain.Get(render.SelectedItems[i]);
                    if (mainInfo != null && mainInfo.rewards != null)
                    {
                        var itemReward = mainInfo.rewards.GetRewardsFirst();
                        if (itemReward != null && itemReward.internalID > 0)
                        {
                            ht.Add(i + 1, itemReward.internalID);
                        }
                    }
                }
                data[key] = ht;
            }
        }
        
        OperationTrace.TraceRank(ClickArea.TavernWheelRewardPicked, data);
    }

    /// <summary>
    /// For each grade in originalOrder, takes the first unused entry of that grade from unordered.
    /// Example: originalOrder [3, 1, 2] with unordered [x of grade 3, y of grade 2, z of grade 1]
    /// gives [x, z, y]. A grade with no unused entry adds nothing, so the result can be shorter
    /// than unordered.
    /// </summary>
    private List<long> GetNewOrderedRewards(List<long> unordered)
    {
        List<long> sequence = new List<long>();
        List<long> newOrder = new List<long>();

        for (int i = 0; i < originalOrder.Count; i ++)
        {
            for (int idx = 0; idx < unordered.Count; idx ++)
            {
                TavernWheelMainInfo mainInfo = ConfigManager.inst.DB_TavernWheelMain.Get(unordered[idx]);
                if (idx < unordered.Count && null != mainInfo)
                {
                    TavernWheelGradeInfo gradeInfo = ConfigManager.inst.DB_TavernWheelGrade.Get(mainInfo.gradeId);
                    if (!sequence.Contains(idx) && gradeInfo.grade == originalOrder[i])
                    {
                        sequence.Add(idx);
                        newOrder.Add(unordered[idx]);
                        break;
                    }
                }
            }
        }
        
        return newOrder;
    }

    private void OnSetRewardCallback(bool ret, object data)
    {
        if (ret)
        {
            if (null != selectionCompleteHandler)
            {
                selectionCompleteHandler(AllSelections);
            }

            OnCloseBtnClicked();
        }
    }

    #region SendRequestFunctions

    private void SendSetRewardsRequest(Action<bool, object> callback, bool blockScreen = true)
    {
        Hashtable postData = new Hashtable();
        ArrayList arrayList = new ArrayList();
        arrayList.AddRange(AllSelections);
        postData["items"] = arrayList;
        // The server action receives the merged ids under "items". On failure AllSelections is
        // cleared so a later submit merges again from scratch, and the callback is not called.
        MessageHub.inst.GetPortByAction("tavernWheel:setRewards").SendRequest(postData, delegate (bool ret, object data) {
            if(ret)
            {
                if (null != callback)
                {
                    callback(ret, data);
                }
            }
            else
            {
                AllSelections.Clear();
            }
        }, blockScreen);
    }

    #endregion

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
