using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

namespace Chat
{
	/// <summary>
	/// The chat screen; opened on a channel, with the megaphone (kingdom-wide message) input on
	/// when isOpenMegaphone is set. The kingdom channel is the push group of the player's kingdom:
	/// the screen joins it, lists its latest messages ("name: text", oldest first) and sends what
	/// is typed as a "chat" message, listing the channel again once it went out.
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

		/// <summary>How many of the channel's latest messages are listed.</summary>
		private const int HISTORY_COUNT = 30;
		/// <summary>The push message type of chat messages.</summary>
		private const byte MESSAGE_TYPE = 30;

		public UnityEngine.GameObject megaphoneInput;
		public UIInput m_Input;
		public UILabel m_MessageTemplate;
		public UITable m_MessageTable;
		public UIScrollView m_ScrollView;

		private Parameter.ChannelType _channelType;
		private List<UILabel> _messages = new List<UILabel>();

		/// <summary>The push group of the channel.</summary>
		private long ChannelId
		{
			get { return PlayerData.inst.userData.world_id; }
		}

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

		public override void OnShow(UIControler.UIParameter orgParam)
		{
			base.OnShow(orgParam);
			PushManager.inst.GroupJoin(ChannelId, joined => LoadMessages());
		}

		public override void OnClose(UIControler.UIParameter orgParam)
		{
			base.OnClose(orgParam);
			ClearMessages();
		}

		public void OnSendBtnPressed()
		{
			string text = m_Input.value.Trim();
			if (text.Length == 0)
				return;
			PushManager.inst.SendGroup("chat", ChannelId, Utils.Hash("text", IllegalWordsUtils.Filter(text), "name", PlayerData.inst.userData.userName), sent =>
			{
				if (!sent)
				{
					UIManager.inst.toast.Show(Utils.XLAT("toast_chat_send_failure"), null, 3f);
					return;
				}
				m_Input.value = string.Empty;
				LoadMessages();
			});
		}

		public void OnBackBtnPressed()
		{
			UIManager.inst.BackToPreDlg();
		}

		void LoadMessages()
		{
			PushManager.inst.GroupHistoryMessage(ChannelId, HISTORY_COUNT, 0, result =>
			{
				if (this == null || result == null)
					return;
				ClearMessages();
				for (int i = result.Msgs.Count - 1; i >= 0; i--)
				{
					Hashtable message = Utils.Json2Object(result.Msgs[i].Body, true) as Hashtable;
					Hashtable payload = message != null ? message["payload"] as Hashtable : null;
					if (payload == null || !payload.ContainsKey("text"))
						continue;
					UILabel label = NGUITools.AddChild(m_MessageTable.gameObject, m_MessageTemplate.gameObject).GetComponent<UILabel>();
					label.gameObject.SetActive(true);
					label.text = payload["name"] + ": " + payload["text"];
					_messages.Add(label);
				}
				m_MessageTable.Reposition();
				m_ScrollView.ResetPosition();
			}, MESSAGE_TYPE);
		}

		void ClearMessages()
		{
			foreach (UILabel label in _messages)
			{
				label.gameObject.SetActive(false);
				label.transform.parent = null;
				GameObject.Destroy(label.gameObject);
			}
			_messages.Clear();
		}
	}
}
