// Stand-in for the publisher SDK's customer-support screens (conversation, help, FAQ). The support
// service is not here; each call says so in the log.
using UnityEngine;

namespace Ixnelix
{
	public class IxnelixHelpshift
	{
		static IxnelixHelpshift _instance;

		public static IxnelixHelpshift Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new IxnelixHelpshift();
				}
				return _instance;
			}
		}

		public void ShowConversation()
		{
			Debug.Log("[IxnelixHelpshift] support conversation is not available here");
		}

		public void ShowHelp(bool isNew)
		{
			Debug.Log("[IxnelixHelpshift] support help (" + (isNew ? "new" : "old") + ") is not available here");
		}

		public void ShowFAQs(bool isNew)
		{
			Debug.Log("[IxnelixHelpshift] support FAQ (" + (isNew ? "new" : "old") + ") is not available here");
		}
	}
}
