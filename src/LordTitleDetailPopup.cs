/*
 * Popup showing one title's icon, name, description and a scrolling grid of its benefits. OnShow
 * takes the title id from its Parameter, prepares the slot pool on the grid, and fills the header
 * and the benefit list. OnHide returns every slot to the pool. The buttons activate the title and
 * close on success, close and open the title dialog, or jump to where the title is obtained.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class LordTitleDetailPopup : UI.Popup
{
	public class Parameter : PopupParameter
	{
		public long lordTitleId;
	}

	[SerializeField]
	private UITexture _textureAvatorIcon;

	[SerializeField]
	private UILabel _labelAvatorName;

	[SerializeField]
	private UILabel _labelAvatorDescription;

	[SerializeField]
	private UIButton _buttonActivateAvator;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private GameObject _itemPrefab;

	private long _lordTitleId;

	private Dictionary<int, LordTitleBenefitSolt> _itemDict = new Dictionary<int, LordTitleBenefitSolt>();

	private GameObjectPool _itemPool = new GameObjectPool();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_itemPool.Initialize(_itemPrefab, _grid.gameObject);
		// A parameter of any other type leaves the previously shown title id in place.
		if (orgParam is Parameter)
		{
			Parameter parameter = orgParam as Parameter;
			_lordTitleId = parameter.lordTitleId;
		}
		UpdateMainUI();
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ClearData();
	}

	public void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID, null);
	}

	public void OnActivateAvatorClick()
	{
		LordTitlePayload.Instance.ActivateLordTitle(_lordTitleId, delegate(bool ret, object data)
		{
			if (ret)
			{
				OnCloseClick();
			}
		});
	}

	public void OnViewTitleClick()
	{
		OnCloseClick();
		UIManager.inst.OpenDlg("LordTitle/LordTitleDlg", null, true, true, true);
	}

	public void OnObtainTitleClick()
	{
		LordTitlePayload.Instance.Skip2Link(_lordTitleId);
	}

	private void UpdateMainUI()
	{
		LordTitleMainInfo lordTitleMainInfo = ConfigManager.inst.DB_LordTitleMain.Get(_lordTitleId);
		if (lordTitleMainInfo != null)
		{
			MarksmanPayload.Instance.FeedMarksmanTexture(_textureAvatorIcon, lordTitleMainInfo.AvatorIconPath);
			_labelAvatorName.text = lordTitleMainInfo.LocName + LordTitlePayload.Instance.GetAvatorNameTimeSuffix(_lordTitleId, true);
			EquipmentManager.Instance.ConfigQualityLabelWithColor(_labelAvatorName, lordTitleMainInfo.quality);
			_labelAvatorDescription.text = lordTitleMainInfo.LocDescription;
		}
		// The activate button depends only on the lock state, so it is set even when the title has
		// no config entry.
		_buttonActivateAvator.isEnabled = !LordTitlePayload.Instance.IsAvatorLocked(_lordTitleId);
	}

	private void UpdateUI()
	{
		// Existing slots are released first, so a repeated call does not stack benefits.
		ClearData();
		LordTitleMainInfo lordTitleMainInfo = ConfigManager.inst.DB_LordTitleMain.Get(_lordTitleId);
		if (lordTitleMainInfo != null && lordTitleMainInfo.benefits != null && lordTitleMainInfo.benefits.benefits != null)
		{
			// Benefit keys are property ids stored as strings. Keys that do not parse, or that
			// parse to zero or less, get no slot, and only the first slot for each id is kept in
			// _itemDict.
			foreach (KeyValuePair<string, float> benefit in lordTitleMainInfo.benefits.benefits)
			{
				int benefitId = 0;
				int.TryParse(benefit.Key, out benefitId);
				if (benefitId > 0)
				{
					LordTitleBenefitSolt slot = GenerateSlot(benefitId, benefit.Value);
					if (!_itemDict.ContainsKey(benefitId))
					{
						_itemDict.Add(benefitId, slot);
					}
				}
			}
		}
		Reposition();
	}

	private void ClearData()
	{
		foreach (KeyValuePair<int, LordTitleBenefitSolt> item in _itemDict)
		{
			GameObject slotObject = item.Value.gameObject;
			slotObject.SetActive(false);
			_itemPool.Release(slotObject);
		}
		_itemDict.Clear();
		_itemPool.Clear();
	}

	/// <summary>
	/// After the relayout the scroll view is reset, so the list starts at its beginning.
	/// </summary>
	private void Reposition()
	{
		_grid.repositionNow = true;
		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	private LordTitleBenefitSolt GenerateSlot(int benefitId, float benefitValue)
	{
		GameObject slotObject = _itemPool.AddChild(_grid.gameObject);
		slotObject.SetActive(true);
		LordTitleBenefitSolt slot = slotObject.GetComponent<LordTitleBenefitSolt>();
		slot.SetData(benefitId, benefitValue);
		return slot;
	}
}
