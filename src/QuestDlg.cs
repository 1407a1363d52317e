/*
 * Main quest dialog with tabs: the empire tab lists the recommended quest and the common quests,
 * and tab 2 delegates to an embedded alliance quest view. Setting SelectedIndex resets the tab
 * buttons and redraws. The index is -1 while the dialog is hidden, so the next show always redraws
 * tab 0. Claiming a quest plays acquisition effects for each resource whose reward is at its
 * maximum, then redraws.
 */
using System;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class QuestDlg : Dialog
{
    public QuestItemRenderer[] commonQuests;
	public QuestItemRenderer recommendQuest;
	public UIButton empireSelctedBt;
	public UIButton empireNormalBt;
	public UIButton dailySelctedBt;
	public UIButton dailyNormalBt;
	public UIButton allianceSelctedBt;
	public UIButton allianceNormalBt;
	public UIButton vipSelctedBt;
	public UIButton vipNormalBt;

	public GameObject recommendContent;
	public GameObject commonContent;
	public GameObject recommendFinish;
	public GameObject commonFinish;
    public GameObject empireContent;
    public GameObject allianceContent;
	public AllianceQuestDlg allianceQuestDlg;
	public UILabel title;
    /// <summary>
    /// Resource paths for the acquisition effects; each effect is created on first need and reused
    /// until the dialog closes.
    /// </summary>
    const string food_vfxPath = "Prefab/VFX/fx_acquire_wheat";
	const string wood_vfxPath = "Prefab/VFX/fx_acquire_wood";
	const string ore_vfxPath = "Prefab/VFX/fx_acquire_mineral";
	const string silver_vfxPath = "Prefab/VFX/fx_acquire_coin";

	IVfx foodEffect;
	IVfx woodEffect;
	IVfx oreEffect;
	IVfx silverEffect;
	/// <summary>
	/// -1 means no tab has been drawn yet; OnShow relies on this to select tab 0.
	/// </summary>
	int _selectedIndex = -1;

	public int SelectedIndex
	{
		get { return _selectedIndex; }
		set
		{
			// Setting the same index does nothing, so a redraw needs a different value or a direct
			// UpdateUI call.
			if (_selectedIndex != value)
			{
				_selectedIndex = value;
				ResetButton();
				UpdateUI();
			}
		}
	}

	/// <summary>
	/// Starts from tab 0's button state with all content hidden, then turns on the selected tab's
	/// button pair and content. Tabs 1 and 3 only change buttons, so no content panel is shown for
	/// them.
	/// </summary>
	void ResetButton()
	{
		SetItemVisiable(empireSelctedBt, true);
		SetItemVisiable(empireNormalBt, false);
		SetItemVisiable(dailySelctedBt, false);
		SetItemVisiable(dailyNormalBt, true);
		SetItemVisiable(allianceSelctedBt, false);
		SetItemVisiable(allianceNormalBt, true);
		SetItemVisiable(vipSelctedBt, false);
		SetItemVisiable(vipNormalBt, true);

		if (SelectedIndex > 0)
		{
			SetItemVisiable(empireSelctedBt, false);
			SetItemVisiable(empireNormalBt, true);
		}

		NGUITools.SetActive(empireContent, false);
		NGUITools.SetActive(allianceContent, false);

		switch (_selectedIndex)
		{
			case 0:
				NGUITools.SetActive(empireContent, true);
				NGUITools.SetActive(allianceContent, false);
				break;
			case 1:
				SetItemVisiable(dailySelctedBt, true);
				SetItemVisiable(dailyNormalBt, false);
				break;
			case 2:
				SetItemVisiable(allianceSelctedBt, true);
				SetItemVisiable(allianceNormalBt, false);
				NGUITools.SetActive(empireContent, false);
				NGUITools.SetActive(allianceContent, true);
				break;
			case 3:
				SetItemVisiable(vipSelctedBt, true);
				SetItemVisiable(vipNormalBt, false);
				break;
		}
    }


    void Start()
    {
    }

	void CreateFakeDatas()
	{
		if(ConfigManager.inst.DB_AllianceQuest == null)
		ConfigManager.inst.DB_AllianceQuest = new ConfigAllianceQuest();

		for (int i = 0; i < 5; i++)
		{
			long questId = ClientIdCreater.CreateLongId(ClientIdCreater.IdType.ITEM);
			ConfigManager.inst.DB_AllianceQuest.CreateFakeData(questId);
			DBManager.inst.DB_Local_TimerQuest.CreateFakeData(questId, TimerQuestData.QuestStatus.STATUS_ACTIVE);
		}
	}

	void SetItemVisiable(MonoBehaviour item, bool visable = false)
	{
		NGUITools.SetActive(item.gameObject, visable);
	}

	/// <summary>
	/// Stops effects left over from a previous claim and subscribes before choosing tab 0, which
	/// triggers the first redraw.
	/// </summary>
	public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
		StopParticle();
        AddEventHandler();
        if (SelectedIndex < 0)
        {
            SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Resetting the field without the setter avoids a redraw while hidden and makes the next
    /// OnShow select tab 0 again.
    /// </summary>
    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        RemoveEventHandler();
        _selectedIndex = -1;
    }

    /// <summary>
    /// Closing unsubscribes the quest rows, clears the alliance view, and stops then deletes every
    /// created effect.
    /// </summary>
    public override void OnClose(UIControler.UIParameter orgParam)
    {
		Clear();
		allianceQuestDlg.Clear();
        StopParticle();
		DestroyEffect();
        base.OnClose(orgParam);
    }
	/// <summary>
	/// Deletes each created effect by its Guid through the effect manager and forgets it, so the
	/// next claim creates fresh ones.
	/// </summary>
	void DestroyEffect(){
		if (foodEffect != null)
		{
			VfxManager.Instance.Delete(foodEffect.Guid);
		}

		if (woodEffect != null)
		{
			VfxManager.Instance.Delete(woodEffect.Guid);
		}

		if (oreEffect != null)
		{
			VfxManager.Instance.Delete(oreEffect.Guid);
		}

		if (silverEffect != null)
		{
			VfxManager.Instance.Delete(silverEffect.Guid);
		}

		foodEffect = null;
		woodEffect = null;
		oreEffect = null;
		silverEffect = null;
	}
	
    /// <summary>
    /// Removal of any quest redraws the current tab, and claimed quests go through ClaimHandler;
    /// both subscriptions are undone in OnHide.
    /// </summary>
    void AddEventHandler()
    {
        DBManager.inst.DB_Quest.onDataRemoved += Refresh;
        PlayerData.inst.QuestManager.OnQuestClaimed += ClaimHandler;
	}

	void Refresh(long id)
	{
		UpdateUI();
	}

	void RemoveEventHandler()
    {
		DBManager.inst.DB_Quest.onDataRemoved -= Refresh;
        PlayerData.inst.QuestManager.OnQuestClaimed -= ClaimHandler;
	}

    void Clear()
    {
		for (int i = 0; i < commonQuests.Length; i++)
		{
			commonQuests[i].Clear();
		}
		recommendQuest.Clear();
	}

	/// <summary>
	/// Only tabs 0 and 2 have content to refresh; other indexes leave the view unchanged.
	/// </summary>
	void UpdateUI()
	{
		switch (SelectedIndex)
		{
			case 0:
				RefreshEmpireQuest();
				break;
			case 2:
				RefreshAllainceQuest();
				break;
		}
	}

	void RefreshAllainceQuest()
	{
		title.text = ScriptLocalization.Get("id_uppercase_alliance_quests", true);
		allianceQuestDlg.Clear();
		allianceQuestDlg.StartLoadAllainceQuest();
	}

	/// <summary>
	/// With no recommended quest, the finished placeholder replaces the recommended row. Common
	/// rows are filled in order from the common list: with 5 rows and 3 quests, rows 0 to 2 get
	/// data and rows 3 and 4 are hidden. Quests beyond the row count are not shown.
	/// </summary>
	void RefreshEmpireQuest()
	{
        var recommandQuest = DBManager.inst.DB_Quest.RecommendQuest;
		if (recommandQuest == null)
		{
			NGUITools.SetActive(recommendFinish, true);
			NGUITools.SetActive(recommendContent, false);
		}
		else
		{
			NGUITools.SetActive(recommendFinish, false);
			NGUITools.SetActive(recommendContent, true);
            recommendQuest.SetData(recommandQuest.QuestID);
		}

		title.text = ScriptLocalization.Get("id_uppercase_quests", true);

		List<QuestData2> commonQuestsList = DB.DBManager.inst.DB_Quest.CommonQuests;
		if (commonQuestsList == null || commonQuestsList.Count == 0)
		{
			NGUITools.SetActive(commonFinish, true);
			NGUITools.SetActive(commonContent, false);
		}
		else
		{
			NGUITools.SetActive(commonFinish, false);
			NGUITools.SetActive(commonContent, true);
			for (int i = 0; i < commonQuests.Length; i++)
			{
				var quest = commonQuests[i];

				if (i < commonQuestsList.Count)
				{
					NGUITools.SetActive(quest.gameObject, true);
                    quest.SetData(commonQuestsList[i].QuestID);
				}
				else
				{
					NGUITools.SetActive(quest.gameObject, false);
				}
			}
		}
    }

    public void SelectedEmpireQuest()
    {
        SelectedIndex = 0;
    }

    /// <summary>
    /// The daily, alliance and VIP buttons show a coming-soon popup and leave the selected tab as
    /// it is.
    /// </summary>
    public void SelectedDailyQuest()
    {
        Utils.PopUpCommingSoon();
    }

    public void SelectedAllainceQuest()
    {
        Utils.PopUpCommingSoon();
    }

    public void SelectedVIPQuest()
    {
        Utils.PopUpCommingSoon();
    }

	void StopParticle()
	{
		if (foodEffect != null)
		{
			foodEffect.Stop();
		}

		if (woodEffect != null)
		{
			woodEffect.Stop();
		}

		if (oreEffect != null)
		{
			oreEffect.Stop();
		}

		if (silverEffect != null)
		{
			silverEffect.Stop();
		}

	}
    /// <summary>
    /// Stops all effects first. Then, for each of food, wood, ore and silver whose reward agent
    /// reports a maximum, it creates that effect once and plays it at the dialog's transform. The
    /// final redraw refreshes the current tab.
    /// </summary>
    void ClaimHandler(QuestRewardAgent agent)
    {
		StopParticle();
		
		if(agent.FoodRewardMax())
		{
			if (foodEffect == null)
			{
				foodEffect = VfxManager.Instance.Create(food_vfxPath);
			}
			foodEffect.Play(transform);
		}

		if(agent.WoodRewardMax())
		{
			if (woodEffect == null)
			{
				woodEffect = VfxManager.Instance.Create(wood_vfxPath);
			}

			woodEffect.Play(transform);
		}

		if(agent.OreRewardMax())
		{
			if (oreEffect == null)
			{
				oreEffect = VfxManager.Instance.Create(ore_vfxPath);
			}

			oreEffect.Play(transform);
		}

		if(agent.SilverRewardMax())
		{
			if (silverEffect == null)
			{
				silverEffect = VfxManager.Instance.Create(silver_vfxPath);
			}

			silverEffect.Play(transform);
			
		}
		UpdateUI();

    }

}
