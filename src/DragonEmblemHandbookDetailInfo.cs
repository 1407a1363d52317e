/*
 * Detail panel for one handbook emblem. Show takes the selected icon, writes the item's localized
 * name and the benefits title, then rebuilds a table of labels. The table holds one level header
 * followed by one entry per benefit, each showing the benefit and the level that unlocks it, with
 * a divider line cloned after every label. Show returns early, leaving the previous content in
 * place, when the component, its emblem or the item lookup is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonEmblemHandbookDetailInfo : MonoBehaviour
{
	public UILabel emblemName;
	public UILabel curLvTemplete;
	public UISprite line;
	public UILabel emblemLevel;
	public UILabel benefitTitle;
	public UITable table;
	public UIScrollView scrollView;
	
	private DragonEmblemHandbookComponent emblemComponent;
	private DragonEmblemInfo emblemInfo;
	
	public void Show(DragonEmblemHandbookComponent component)
	{
		emblemComponent = component;
		if (null == emblemComponent) {
			return;
		}
		emblemInfo = emblemComponent.emblemInfo;
		if (emblemInfo == null) {
			return;
		}
		
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem (emblemInfo.itemID);
		if (info == null) {
			return;
		}
		string name = info.LocName;
		emblemName.text = name;
		
		benefitTitle.text = Utils.XLAT("id_uppercase_benefits");
		SetupBenefits();
	}
	
	private void SetupBenefits()
	{
		// The table is emptied first so switching emblems replaces its rows instead of appending
		// to them.
		UIUtils.ClearTable(table);

		AddBenefitLabels(emblemInfo.GetBenefits(), curLvTemplete, "id_level");
		table.Reposition();
		scrollView.ResetPosition();
	}
	
	private void AddBenefitLabels(List<Benefits.BenefitValuePair> benefits, UILabel template, string descId)
	{
		int benefitCount = benefits.Count;

		// The loop runs once more than there are benefits because index 0 is the level header:
		// with 3 benefits it creates 4 labels and 4 lines, and label i shows benefit i-1.
		for (int i = 0, benefitsCount = benefitCount + 1; i < benefitsCount; ++i) {
			GameObject go = NGUITools.AddChild (table.gameObject, template.gameObject);
			UILabel curLabel = go.GetComponent<UILabel> ();
			NGUITools.SetActive (curLabel.gameObject, true);
			if (i == 0) {
				string max = "("+Utils.XLAT("dragon_max_level")+")";
				curLabel.text = I2.Loc.ScriptLocalization.Get (descId) + emblemInfo.level.ToString () +" "+ max;
			} else {
				Benefits.BenefitValuePair pair = benefits [i-1];
				// The unlock level is looked up by benefit position, the same scheme the enhance
				// success popup uses.
				long unlockLevel = DragonEmblemManager.Instance.GetBenefitUnlockLevel(emblemInfo.internalId, (i-1));
				string needTip = Utils.XLAT("dragon_emblem_level_needed_subtitle", new string[]{"0",unlockLevel.ToString()});
				curLabel.text = String.Format ("{0}\n{1}", pair.ToString (), needTip);
			}
			AddLine ();
		}
	}
	
	private void AddLine()
	{
		GameObject lineGo = NGUITools.AddChild (table.gameObject, line.gameObject);
		NGUITools.SetActive (lineGo, true);
	}
	
	/// <summary>
	/// Clones the emblemLevel label into the table and shows just the level number.
	/// </summary>
	private void AddLevel()
	{
		GameObject levelGo = NGUITools.AddChild (table.gameObject, emblemLevel.gameObject);
		UILabel levelLabel = levelGo.GetComponent<UILabel> ();
		NGUITools.SetActive (levelGo, true);
		levelLabel.text = emblemInfo.level.ToString ();
	}
}
