/*
 * Fills a grid with one row per benefit of an emblem, giving each row the current benefit value
 * and the next level's value at the same index. Rows come from a pool created on the first Init
 * and released back to it at the start of each later Init, so repeated calls reuse objects instead
 * of piling up children. Dispose lets each row release its own resources, then clears the pool.
 */
using NGUI_Extensions;
using System.Collections.Generic;
using UnityEngine;

public class DragonEmblemEnhanceBenefits : MonoBehaviour
{
	public UIGrid grid;
	public DragonEmblemEnhanceBenefitComponent template;
	private List<DragonEmblemEnhanceBenefitComponent> benefitsComponentList = new List<DragonEmblemEnhanceBenefitComponent>();
	private GameObjectPool poolBenefit;

	public void Init(DragonEmblemInfo emblemInfo)
	{
		if (poolBenefit == null) {
			poolBenefit = new GameObjectPool ();
			poolBenefit.Initialize (template.gameObject, grid.gameObject);
		}

		// When no entry is found for nextLevelID, the emblem is treated as top level and every row
		// gets null as its next value.
		DragonEmblemInfo nextLevelEmblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfo (emblemInfo.nextLevelID);
		List<Benefits.BenefitValuePair> benefitValueList = emblemInfo.GetBenefits ();
		for (int i = 0; i < benefitsComponentList.Count; i++) {
			DragonEmblemEnhanceBenefitComponent component = benefitsComponentList [i];
			poolBenefit.Release (component.gameObject);
		}
		benefitsComponentList = new List<DragonEmblemEnhanceBenefitComponent> ();
		for (int i = 0; i < benefitValueList.Count; i++) {
			GameObject go = poolBenefit.AddChild (grid.gameObject);
			go.SetActive (true);
			DragonEmblemEnhanceBenefitComponent component = go.GetComponent<DragonEmblemEnhanceBenefitComponent> ();
			// The index i is passed so each row knows its position among the emblem's benefits.
			component.FeedData (new DragonEmblemEnhanceBenefitComponentData(i, emblemInfo, benefitValueList[i], nextLevelEmblemInfo != null ? nextLevelEmblemInfo.GetBenefits()[i] : null));
			benefitsComponentList.Add (component);
		}
		grid.Reposition ();
	}

	public void Dispose()
	{
		if (benefitsComponentList != null) {
			benefitsComponentList.ForEach (obj => 
				{
					obj.Dispose();
				});
		}
		if (poolBenefit != null) {
			poolBenefit.Clear ();
		}
	}
}
