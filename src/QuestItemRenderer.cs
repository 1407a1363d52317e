/*
 * Draws one quest row: name, icon, progress bar, and either a claim button or a go-to button.
 * SetData stores the quest ID and redraws. The first redraw subscribes to quest change and update
 * events and to the one-second timer tick that keeps the bar current; OnDisable or Clear undoes
 * all three. The buttons route to the quest's HUD link, an external page, the claim call or the
 * details dialog.
 */
using System;
using DB;
using UnityEngine;

public class QuestItemRenderer : MonoBehaviour
{
	public UILabel questName;
	public UIProgressBar progressBar;
	public UILabel progressLabel;
	public UIButton gotoButton;
	public UIButton claimButton;
	/// <summary>
	/// Prevents subscribing twice, since UpdateUI runs on every data change.
	/// </summary>
	bool isAdd;
	public QuestIconRenderer iconRenderer;

	bool _selected;
	long _questId = -1;

	public UISprite normalBg;
	public UISprite selectedBg;

	/// <summary>
	/// A change in selection swaps the two backgrounds and, only when the row becomes selected,
	/// reports the quest ID to OnQuestItemClickDelegate.
	/// </summary>
	public bool Selected
	{
		get { return _selected; }
		set
		{
			if (_selected != value)
			{
				_selected = value;
				NGUITools.SetActive(normalBg.gameObject, !_selected);
				NGUITools.SetActive(selectedBg.gameObject, _selected);
                if (_selected && OnQuestItemClickDelegate != null)
                {
                    OnQuestItemClickDelegate(_questId);
                }
			}
		}
	}

	public System.Action<long> OnQuestItemClickDelegate;  

	public long QuestID
	{
		get { return _questId; }
	}

	public void SetData(long questID)
	{
		_questId = questID;
		UpdateUI();
	}

	void UpdateUI()
	{
		NGUITools.SetActive(normalBg.gameObject, !_selected);
		NGUITools.SetActive(selectedBg.gameObject, _selected);

		AddEventHandler();
		QuestData2 quest = DBManager.inst.DB_Quest.Get(_questId);
		iconRenderer.SetData(_questId);
		questName.text = I2.Loc.ScriptLocalization.Get(quest.Info.Loc_Name, true);
		if (gotoButton != null)
		{
			gotoButton.gameObject.SetActive(false);
		}

		// Status 1 shows the claim button; any other status hides it and shows go-to only when
		// ShowGOTO finds a target.
		if (quest.Status == 1)
		{
			claimButton.gameObject.SetActive(true);
		}
		else
		{
			if (gotoButton != null)
			{
				gotoButton.gameObject.SetActive(ShowGOTO());
			}

			claimButton.gameObject.SetActive(false);
		}

		RefreshProgressBar();
	}


    public void OnClickHandler()
    {
        Selected = true;
    }

	
	/// <summary>
	/// Skips rows that have no quest ID or whose quest is no longer in the data; otherwise the
	/// present is refreshed before its bar value and text are read.
	/// </summary>
	void RefreshProgressBar()
	{
		if (_questId < 0)
		{
			return;
		}
		QuestData2 quest = DBManager.inst.DB_Quest.Get(_questId);
		if (quest == null)
		{
			return;
		}

		BasePresent present = quest.Present;
		if (present != null)
		{
			
			present.Refresh();
			progressBar.value = present.GetProgressBarValue();
			progressLabel.text = present.GetProgressContent();
		}
	}

	/// <summary>
	/// A positive HUD link ID is checked before the category, in the same order as
	/// OnGoToButtonPress.
	/// </summary>
	bool ShowGOTO()
	{
		QuestData2 quest = DBManager.inst.DB_Quest.Get(_questId);
		if (quest.Info.LinkHudId > 0)
		{
			return true;
		}
		else if (quest.Info.Category == "goto_facebook")
		{
			return true;
		}
		return false;
	}

	public void OnGoToButtonPress()
	{
		QuestData2 quest = DBManager.inst.DB_Quest.Get(_questId);
		if (quest.Info.LinkHudId > 0)
		{
			var questLinkHudInfo = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfo(quest.Info.LinkHudId);
		    if(questLinkHudInfo!=null)
		        LinkerHub.Instance.Distribute(questLinkHudInfo.Param);
		}else if(quest.Info.Category == "goto_facebook")
		{
			// Sends the jump request and then opens the URL from NetApi without waiting for the
			// request.
			RequestManager.inst.SendRequest("Quest:jumpToFacebook", Utils.Hash("quest_id",_questId), null, true);
			Application.OpenURL(NetApi.inst.FacebookURL);
		}

	}

	public void OnClaimButtonPress()
	{
		PlayerData.inst.QuestManager.ClaimQuest(_questId);
	}

	public void DisplayDetail()
	{
		if (_questId < 0)
		{
			return;
		}
		UI.UIManager.inst.OpenDlg("QuestEmpireDetailsDlg",
		                          new QuestEmpireDetailsDlg.Parameter() { questId = _questId },
		                          true, true, true);
	}

	/// <summary>
	/// Events fire for any quest, so only a matching ID triggers a redraw.
	/// </summary>
	void Refresh(long questId)
	{
		if (questId == _questId)
		{
			UpdateUI();
		}
	}

	void AddEventHandler()
	{
		if (!isAdd)
		{
			isAdd = true;
			DBManager.inst.DB_Quest.onDataChanged += Refresh;
			DBManager.inst.DB_Quest.onDataUpdated += Refresh;
			Oscillator.Instance.secondEvent += UpdateProgressBar;
		}
	}

	void UpdateProgressBar(int obj)
	{
		RefreshProgressBar();
	}

	void RemoveEventHandler()
	{
		DBManager.inst.DB_Quest.onDataChanged -= Refresh;
		DBManager.inst.DB_Quest.onDataUpdated -= Refresh;
		// The timer's availability is checked before unsubscribing, since it may be gone at
		// shutdown.
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= UpdateProgressBar;
		}
		isAdd = false;
	}

	/// <summary>
	/// Cleanup runs only while the game engine exists; the click delegate is also dropped, so the
	/// owner must set it again after re-enabling.
	/// </summary>
	void OnDisable()
	{
		if (GameEngine.IsAvailable)
		{
			RemoveEventHandler();
            OnQuestItemClickDelegate = null;
		}
	}

	public void Clear()
    {
		RemoveEventHandler();
    }

}
