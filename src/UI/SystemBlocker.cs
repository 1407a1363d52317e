/*
 * UIControler subclass with its own empty parameter type and no added behaviour.
 */
using UnityEngine;

namespace UI
{
	public class SystemBlocker : UIControler
	{
		public class SystemBlockerParameter : UIParameter
		{
		}
	}
}
