/*
 * Success delegate with the same dictionary signature as FbRequestSuccess.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ixnelix{
	public delegate void FpRequestSuccess(Dictionary<string, object> data);
}
