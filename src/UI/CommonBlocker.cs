using UnityEngine;

namespace UI
{
	/// <summary>
	/// System blocker with a title, a description and one button. The display type is a set of
	/// flags saying which of those parts are shown.
	/// </summary>
	public class CommonBlocker : SystemBlocker
	{
		public const string BLOCKER_NAME = "CommonBlocker";

		public enum CommonBlockerType
		{
			error,
			confirmation
		}

		/// <summary>Flags of displayType.</summary>
		public static class DisplayFlag
		{
			public const int Button = 1;
			public const int Title = 4;
			public const int Description = 8;
		}

		/// <summary>Display types of the confirmation blockers.</summary>
		public static class ConfirmationBlockerType
		{
			public const int JailShieldTime = DisplayFlag.Button | DisplayFlag.Title | DisplayFlag.Description;
		}

		public class Parameter : SystemBlockerParameter
		{
			public CommonBlockerType type;
			public int displayType;
			public string title;
			public string descriptionText;
			public string buttonEventText;
			public System.Action buttonEvent;
		}

		public UILabel titleLabel;
		public UILabel descriptionLabel;
		public UILabel buttonLabel;
		public GameObject button;

		private Parameter _param;

		public override void OnShow(UIParameter orgParam = null)
		{
			base.OnShow(orgParam);
			_param = orgParam as Parameter;
			if (_param == null)
			{
				return;
			}
			SetPart(titleLabel, DisplayFlag.Title, _param.title);
			SetPart(descriptionLabel, DisplayFlag.Description, _param.descriptionText);
			SetPart(buttonLabel, DisplayFlag.Button, _param.buttonEventText);
			if (button != null)
			{
				NGUITools.SetActive(button, (_param.displayType & DisplayFlag.Button) != 0);
			}
		}

		private void SetPart(UILabel label, int flag, string text)
		{
			if (label == null)
			{
				return;
			}
			bool shown = (_param.displayType & flag) != 0;
			NGUITools.SetActive(label.gameObject, shown);
			if (shown)
			{
				label.text = text;
			}
		}

		/// <summary>Button handler: closes the blocker, then runs the caller's action.</summary>
		public void OnButtonClick()
		{
			System.Action action = _param != null ? _param.buttonEvent : null;
			UIManager.inst.HideSystemBlocker(BLOCKER_NAME);
			if (action != null)
			{
				action();
			}
		}

		/// <summary>Background handler: an error blocker closes on any tap.</summary>
		public void OnBackgroundClick()
		{
			if (_param != null && _param.type == CommonBlockerType.error)
			{
				UIManager.inst.HideSystemBlocker(BLOCKER_NAME);
			}
		}
	}
}
