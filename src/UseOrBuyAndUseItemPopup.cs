using System;
using UI;

/// <summary>
/// The popup that uses one item, or buys it and uses it when the player has none: itemStaticInfo
/// is the item, titleText and btnText the popup's title and button, and callback gets whether it
/// was used and the reply.
/// </summary>
public class UseOrBuyAndUseItemPopup : Popup
{
	public class Parameter : PopupParameter
	{
		public ItemStaticInfo itemStaticInfo;
		public Action<bool, object> callback;
		public string titleText;
		public string btnText;
	}
}
