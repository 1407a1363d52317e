/*
 * Success delegate that receives response data as a string-keyed object dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ixnelix{
	public delegate void FbRequestSuccess(Dictionary<string, object> data);
}
