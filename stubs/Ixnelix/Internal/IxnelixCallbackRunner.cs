// Stand-in for the publisher SDK's native bridge: on the device the SDK answers through
// UnitySendMessage to its "IxnelixSDK" object, a frame after the call. This queues the answers of
// the stand-ins and hands them over from Update in the same way.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixnelix.Internal
{
	internal class IxnelixCallbackRunner : MonoBehaviour
	{
		static IxnelixCallbackRunner _instance;
		readonly Queue<Action> _pending = new Queue<Action>();

		public static void Post(Action callback)
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("IxnelixSDK");
				GameObject.DontDestroyOnLoad(go);
				_instance = go.AddComponent<IxnelixCallbackRunner>();
			}
			_instance._pending.Enqueue(callback);
		}

		void Update()
		{
			// Answers posted by these callbacks wait for the next frame.
			int count = _pending.Count;
			for (int i = 0; i < count; i++)
			{
				_pending.Dequeue()();
			}
		}
	}
}
