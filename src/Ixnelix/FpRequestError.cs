/*
 * Error delegate that receives an IxnelixError object rather than a string.
 */
using UnityEngine;

namespace Ixnelix{
	public delegate void FpRequestError(IxnelixError error);
}
