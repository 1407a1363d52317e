/*
 * Shows an error message as a CommonBlocker system blocker, with or without a title; both
 * overloads always return true.
 */
namespace UI
{
	public class Alert
	{
		public static bool Show(string description)
		{
			UIManager uIManager = UIManager.inst;
			CommonBlocker.Parameter arg = new CommonBlocker.Parameter
			{
				type = CommonBlocker.CommonBlockerType.error,
				displayType = 8,
				descriptionText = description
			};
			uIManager.ShowSystemBlocker("CommonBlocker", arg);
			return true;
		}

		/// <summary>
		/// Differs from the one-argument form only by the title and by displayType 12 instead of 8.
		/// </summary>
		public static bool Show(string description, string title)
		{
			UIManager uIManager = UIManager.inst;
			CommonBlocker.Parameter arg = new CommonBlocker.Parameter
			{
				type = CommonBlocker.CommonBlockerType.error,
				displayType = 12,
				descriptionText = description,
				title = title
			};
			uIManager.ShowSystemBlocker("CommonBlocker", arg);
			return true;
		}
	}
}
