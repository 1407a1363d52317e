/*
 * The tip shown for a reward that is not an item of the item table: the caller gives the texts and
 * pictures itself in an ItemTipData (see Utils.ShowCustomItemTip).
 */
using UnityEngine;

public class ItemTipCustomInfo : MonoBehaviour
{
	public class ItemTipData
	{
		public string count;
		public string name;
		public string desc;
		public string icon;
		public string background;

		public ItemTipData(string count, string name, string desc, string icon, string background)
		{
			this.count = count;
			this.name = name;
			this.desc = desc;
			this.icon = icon;
			this.background = background;
		}
	}
}
