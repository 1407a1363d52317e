// Stand-in for the publisher SDK's BI tracking: actions and events go to the log instead of the
// publisher's BI server.
using UnityEngine;

namespace Ixnelix
{
	public class IxnelixBi
	{
		static IxnelixBi _instance;

		public static IxnelixBi Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new IxnelixBi();
				}
				return _instance;
			}
		}

		public void TraceAction(string action, string data)
		{
			Debug.Log("[IxnelixBi] action " + action + " " + data);
		}

		public void TraceEvent(string eventName, string data)
		{
			Debug.Log("[IxnelixBi] event " + eventName + " " + data);
		}
	}
}
