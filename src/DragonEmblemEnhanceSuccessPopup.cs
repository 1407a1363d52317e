/*
 * Popup shown after an emblem is enhanced, listing its icon, level, name and one row per benefit
 * with the level that unlocks it. OnOpen takes the emblem from a Parameter and builds the rows by
 * cloning the m_EmblemBenefit label into the grid; OnShow then repositions the grid. The close and
 * confirm buttons both just close the popup by its ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

/* 
 * 龙纹升级成功之后显示的界面
 * */
public class DragonEmblemEnhanceSuccessPopup : Popup
{
	public const string SHOP_RECLAIM_GEM = "shopitem_gemstone_reclaim";
	public UITexture m_EmblemIcon;
	public UILabel m_EmblemLevel;
	public UILabel m_EmblemName;
	public UILabel m_EmblemBenefit;
	public UIGrid  grid;

	private Parameter m_Parameter;

	public override void OnOpen (UIControler.UIParameter orgParam)
	{
		base.OnOpen (orgParam);

		// UpdateUI reads m_Parameter.emblemInfo directly, so the popup expects to be opened with
		// this class's Parameter.
		m_Parameter = orgParam as Parameter;
		
		UpdateUI ();
	}

	public override void OnShow (UIControler.UIParameter orgParam = null)
	{
		base.OnShow (orgParam);
		grid.Reposition ();
	}

	public override void OnClose (UIControler.UIParameter orgParam)
	{
		base.OnClose (orgParam);
	}

	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup (ID);
	}

	public void OnConfirmPressed()
	{
		UIManager.inst.ClosePopup (ID);
	}

	void UpdateUI()
	{
		DragonEmblemInfo dragonInfo = m_Parameter.emblemInfo;
		// A null emblem leaves the icon, labels and grid untouched.
		if(dragonInfo == null)
			return;

		BuilderFactory.Instance.HandyBuild (m_EmblemIcon, dragonInfo.ImagePath, null);
		m_EmblemLevel.text = Utils.XLAT ("id_lv") + " " + dragonInfo.level.ToString ();
		m_EmblemName.text = dragonInfo.LocName;
		
		List<Benefits.BenefitValuePair> benefitPairList = dragonInfo.GetBenefits ();
		for (int i = 0; i < benefitPairList.Count; i++) {
			Benefits.BenefitValuePair bvp = benefitPairList [i];
			// Each benefit's internalID selects its property definition, which supplies both the
			// display name and the formatting of the value.
			PropertyDefinition pro = ConfigManager.inst.DB_Properties [bvp.internalID]; //属性
			string benefitName = pro.Name;//属性名称
			string benefitValue = pro.ConvertToDisplayString (bvp.value, true, true);
			UILabel label = GetBenefitItem ();
            label.text = benefitName + " " + benefitValue;
			// Each cloned row needs a child named "tip" carrying a UILabel. The unlock level shown
			// there is looked up by the emblem's internalId and the benefit's index i, so benefit
			// order matters.
			UILabel lvLabel = label.transform.FindChild("tip").GetComponent<UILabel>();
			long unLockLvNum = DragonEmblemManager.Instance.GetBenefitUnlockLevel(dragonInfo.internalId, i);
			string tip = Utils.XLAT("dragon_emblem_level_needed_subtitle", new string[]{"0",unLockLvNum.ToString()});
			lvLabel.text = tip;
			lvLabel.color = Utils.GetColorFromHex(0x9d9d9d);
		}
	}

	UILabel GetBenefitItem()
	{
		// Activating the clone makes the row visible whatever the template's own active state is.
		GameObject go = NGUITools.AddChild (grid.gameObject, m_EmblemBenefit.gameObject);
		UILabel label = go.GetComponent<UILabel>();
		go.SetActive (true);
		return label;
	}

	public class Parameter : Popup.PopupParameter
	{
		public DragonEmblemInfo emblemInfo;
	}
}
