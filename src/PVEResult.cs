/*
 * Holds inspector-bound labels, sliders and sprites for a PVE battle result panel and has no logic
 * of its own. TroopType lists five troop kinds followed by count, whose value equals the number of
 * kinds before it.
 */
using UnityEngine;

public class PVEResult : MonoBehaviour
{
	public enum TroopType
	{
		infantry,
		ranged,
		cavalry,
		mage,
		siege,
		count,
	}
	
	public UILabel titleLabel;
	public UILabel xpEarned;
	public UILabel troopsSurvived;
	public UILabel enemyKilled;
	public UILabel lostInfantryLabel;
	public UISlider lostInfantrySlider;
	public UILabel lostCavalryLabel;
	public UISlider lostCavalrySlider;
	public UILabel lostRangedLabel;
	public UISlider lostRangedSlider;
	public UILabel lostArtilleryCloseLabel;
	public UISlider lostArtilleryCloseSlider;
	public UILabel lostArtilleryDistanceLabel;
	public UISlider lostArtilleryDistanceSlider;
	public UISprite[] rewardObject;
	public UILabel[] rewardLabel;
}
