/*
 * Error delegate that receives the failure as a plain string.
 */
using UnityEngine;

namespace Ixnelix{
	public delegate void FbRequestError(string error);
}
