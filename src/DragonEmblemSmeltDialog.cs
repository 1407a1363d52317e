/*
 * Dialog for smelting dragon emblems into emblem essence. Picks live in
 * DragonEmblemManager.SmelterItemDict, keyed by item ID; opening the dialog empties it, and
 * OnSmeltDataChanged refreshes the smelter view, essence total and button state. Pooled Category
 * buttons, one "all" entry plus one per emblem type, filter the picker view. The smelt button asks
 * for confirmation, sends the whole dictionary through RequestSmelt, and on reply clears the
 * picks, plays a collect effect and refreshes the views, updating the essence label after a delay.
 * Handlers added in OnOpen are removed in OnClose.
 */
using UnityEngine;
using System.Collections;
using UI;
using System.Collections.Generic;
using DB;
using NGUI_Extensions;

public class DragonEmblemSmeltDialog : Dialog {
	[SerializeField]private UILabel _labelValor;
	[SerializeField]private UILabel _labelSmelterValor;
	[SerializeField]private UIButton _buttonSmelter;
	[SerializeField]private UIScrollView _categoryScrollView;
	[SerializeField]private UITable _categoryTable;
	[SerializeField]private GameObject _categoryPrefab;
	[SerializeField]private DragonEmblemSmeltView _smelterView;
	[SerializeField]private DragonEmblemSmeltPickerView _smelterPickView;

	/// <summary>
	/// Keys are -1 for the "all" entry and list indexes 0..n-1 for the types; the type ID itself is
	/// given to each Category through SetData and comes back in OnCategoryClicked.
	/// </summary>
	private Dictionary<int,Category> _categoryDict = new Dictionary<int, Category> ();
	private GameObjectPool _itemPool = new GameObjectPool ();
	
	/// <summary>
	/// -1 stands for all types and is what the picker view receives to show everything.
	/// </summary>
	private long _currentCategoryId = -1;

	public override void OnOpen (UIControler.UIParameter orgParam){
		base.OnOpen(orgParam);
		// Emptying the shared dictionary here keeps picks from an earlier visit out of a new one.
		DragonEmblemManager.Instance.SmelterItemDict.Clear ();
		UpdateCurrency ();
		UpdateSmelterCurrency ();
		UpdateCategory ();
		UpdateUI(-1);
		UpdateButtonStatus ();
		AddEventHandler ();
	}
	
	public override void OnClose (UIControler.UIParameter orgParam)
	{
		base.OnClose (orgParam);
		ClearCategory ();
		RemoveEventHandler ();

		_smelterView.Hide ();
		_smelterPickView.Hide ();
	}
	
	void AddEventHandler ()
	{
		DragonEmblemManager.Instance.OnSmeltDataChanged += OnSmelterDataChanged;
		DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
	}

	void RemoveEventHandler ()
	{
		DragonEmblemManager.Instance.OnSmeltDataChanged -= OnSmelterDataChanged;
		DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
	}

	void OnSmelterDataChanged (DragonEmblemInfo smelterInfo)
	{
		_smelterView.Show ();
		UpdateSmelterCurrency ();
		UpdateButtonStatus ();
	}

	void OnUserDataChanged (long userId)
	{
		if (userId == PlayerData.inst.uid)
		{
		}
	}
	
	void UpdateButtonStatus ()
	{
		// The button is enabled only while at least one item is picked.
		_buttonSmelter.isEnabled = DragonEmblemManager.Instance.SmelterItemDict.Count > 0;
	}
	
	void UpdateCurrency ()
	{
		_labelValor.text = Utils.FormatThousands (PlayerData.inst.userData.EmblemEssence.ToString ());
	}

	void UpdateSmelterCurrency ()
	{
		_labelSmelterValor.text = "x" + Utils.FormatThousands (GetTotalSmelterCount ().ToString ());
	}

	long GetTotalSmelterCount ()
	{
		long value = 0;
		foreach (KeyValuePair<long, long> kv in DragonEmblemManager.Instance.SmelterItemDict) {
			DragonEmblemInfo info = ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(kv.Key);
			// Adds essenceContain times the picked count per item: 3 of an item holding 10 plus 2
			// of one holding 25 give 80. Items without emblem config add nothing.
			if(info != null) 
				value += info.essenceContain * kv.Value;
		}
		return value;
	}

	public void OnSmelterButtonClick ()
	{
		MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter ();
		param.title = I2.Loc.ScriptLocalization.Get("dragon_emblem_crucible_log_title");
		param.content = I2.Loc.ScriptLocalization.Get("dragon_emblem_crucible_choose_confirm_description");
		param.yes = I2.Loc.ScriptLocalization.Get("id_uppercase_yes");
		param.no = I2.Loc.ScriptLocalization.Get("id_uppercase_no");
		param.yesCallback = () => {
			// The picks are copied into a Hashtable of item ID to count for the request.
			Hashtable smelterHashTable = new Hashtable();
			foreach (KeyValuePair<long, long> kv in DragonEmblemManager.Instance.SmelterItemDict) {
				smelterHashTable.Add(kv.Key, kv.Value);
			}
			// The total is taken before the request because the reply handler empties
			// SmelterItemDict, after which the sum would be zero.
			long totalSmelteValor = GetTotalSmelterCount();
			DragonEmblemManager.Instance.RequestSmelt(PlayerData.inst.uid, smelterHashTable, () => {
				// Unity's overloaded null check makes a destroyed dialog compare equal to null, so
				// a reply arriving after the dialog is gone does nothing.
				if(this != null) {
					DragonEmblemManager.Instance.SmelterItemDict.Clear ();
					DragonEmblemManager.Instance.ShowCollectEffect ("Texture/ItemIcons/emblem_essence", totalSmelteValor);
					_smelterView.Show ();
					_smelterPickView.Show (_currentCategoryId);
					UpdateSmelterCurrency ();
					UpdateButtonStatus ();
					// The essence label is refreshed 2.5 seconds later, again only if the dialog
					// still exists.
					Utils.ExecuteInSecs(2.5f, () =>{
						if(this != null) {
							UpdateCurrency ();
						}
					});

				}
			});
		};
		param.noCallback = () => {};
		param.style = MessageBoxWith2Buttons.Style.BlueRed;
		UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
	}
	
	void UpdateUI(long categoryId)
	{
		_currentCategoryId = categoryId;
		_smelterPickView.Show (categoryId);
		_smelterView.Show ();
	}
	
	void UpdateCategory ()
	{
		ClearCategory ();
		Category allCategory = GenerateCategory ();
		// The "all" entry carries the string "all" as its ID, which OnCategoryClicked tests for.
		allCategory.SetData ("all", "item_uppercase_all_title", false);
		_categoryDict.Add (-1, allCategory);
		
		List<long> categoryList = ConfigManager.inst.DB_DragonEmblem.GetTypeList ();
		for (int i = 0; i < categoryList.Count; i++) {
			long typeId = categoryList[i];
			string type = DragonEmblemManager.Instance.GetTypeName(typeId);
			Category category = GenerateCategory ();
			// Each type's ID comes from GetTypeList as a long and is stored in the Category.
			category.SetData (categoryList[i], type, false);
			_categoryDict.Add (i, category);
		}

		RepositionCategory ();
	}
	
	void ClearCategory ()
	{
		foreach (KeyValuePair<int, Category> kv in _categoryDict) {
			kv.Value.OnCategoryClicked -= OnCategoryClicked;
			GameObject go = kv.Value.gameObject;
			go.SetActive(false);
			_itemPool.Release ( go);
		}
		_categoryDict.Clear ();
		_itemPool.Clear ();
	}
	
	void RepositionCategory ()
	{
		_categoryTable.repositionNow = true;
		_categoryTable.Reposition ();
		_categoryScrollView.ResetPosition ();
	}

	Category GenerateCategory ()
	{
		_itemPool.Initialize (_categoryPrefab, _categoryTable.gameObject);
		GameObject go = _itemPool.AddChild (_categoryTable.gameObject);
		go.SetActive (true);
		Category category = go.GetComponent<Category> ();
		category.OnCategoryClicked += OnCategoryClicked;
		return category;
	}

	void OnCategoryClicked (object categoryId)
	{
		// Any ID other than "all" is unboxed with a cast to long, which works only because SetData
		// received long type IDs.
		if(categoryId.ToString() == "all")
		{
			_currentCategoryId = -1;
		}else
		{
			_currentCategoryId = (long)categoryId;
		}
		UpdateUI (_currentCategoryId);
	}
}
