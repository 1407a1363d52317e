using UI;

namespace Chat
{
	/// <summary>
	/// The chat screen; opened on a channel, with the megaphone (kingdom-wide message) input on
	/// when isOpenMegaphone is set.
	/// </summary>
	public class ChatDlg : Dialog
	{
		public class Parameter : Dialog.DialogParameter
		{
			public enum ChannelType
			{
				kingdom
			}

			public ChannelType channelType;
			public bool isOpenMegaphone;
		}

		public UnityEngine.GameObject megaphoneInput;

		private Parameter.ChannelType _channelType;

		public override void OnOpen(UIControler.UIParameter orgParam)
		{
			base.OnOpen(orgParam);
			Parameter param = orgParam as Parameter;
			if (param != null)
			{
				_channelType = param.channelType;
				megaphoneInput.SetActive(param.isOpenMegaphone);
			}
		}
	}
}
