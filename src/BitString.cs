using UnityEngine;

/// <summary>
/// Bit code of len bits stored in val.
/// </summary>
class BitString
{  
	public int len;    /* the length of code             */
	public int val;  /* the code                       */
}
