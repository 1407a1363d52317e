/*
 * Fills one reward slot with an icon, a name, an amount and quality styling from a resource, item
 * or gold reward, and shows the item tooltip on click or press. Only the item overload sets
 * _itemId. Resource and gold slots therefore keep its previous value, which is 0 on a fresh
 * render.
 */
using UnityEngine;

public class RewardRender : MonoBehaviour
{
	public	UITexture	texture;
	public	UILabel		description;
	public	UILabel		amount;
	public  UISprite	spriteIcon;
	public	Transform	border;
	public	UITexture	background;
	
	private	long _itemId = 0;
	public	void	Feed(SystemMessage.ResourceReward reward)
	{
		// Built from the resource name, so "food" gives "Texture/BuildingConstruction/food_icon".
		string imageName = "Texture/BuildingConstruction/" + reward.resourceName + "_icon";
		BuilderFactory.Instance.HandyBuild(texture, imageName, null);
		// Prefixes the raw amount to the localized name, e.g. "500 " plus the translation of
		// "food"; the amount label gets the short form.
		description.text = reward.amount + " " + Utils.XLAT(reward.resourceName);
		amount.text = Utils.FormatShortThousands(reward.amount);
		Utils.SetItemNormalName(description, 0);
		Utils.SetItemNormalBackground(background, 0);
	}
	
	public void OnClickHandler()
	{
		Utils.ShowItemTip(_itemId, border, 0, 0, 0);
	} 
	
	/// <summary>
	/// Shows the tip after a delay while pressed; OnReleaseHandler stops it.
	/// </summary>
	public void OnPressHandler ()
	{
		Utils.DelayShowTip (_itemId, border, 0, 0, 0);
	}
	
	public void OnReleaseHandler()
	{
		Utils.StopShowItemTip ();
	}
	
	public	void	Feed(SystemMessage.ItemReward reward)
	{
		// When the item is not found, only the amount label is written, and icon, name and _itemId
		// keep their earlier values.
		var item = ConfigManager.inst.DB_Items.GetItem(reward.internalID);
		if (item != null) {
			_itemId = reward.internalID;
			BuilderFactory.Instance.HandyBuild(texture, item.ImagePath, null);
			description.text = Utils.XLAT(item.Loc_Name_Id);
			Utils.SetItemNormalName(description, item.Quality);
			Utils.SetItemNormalBackground(background, item.Quality);
		}
		amount.text = Utils.FormatShortThousands(reward.amount);
	}
	
	public	void	Feed(SystemMessage.GoldReward reward)
	{
		string imageName = "Texture/BuildingConstruction/" + "gold_coin";
		BuilderFactory.Instance.HandyBuild(texture, imageName, null);
		description.text = "Gold";
		amount.text = Utils.FormatShortThousands(reward.amount);
		Utils.SetItemNormalName(description, 0);
		Utils.SetItemNormalBackground(background, 0);
	}
}
