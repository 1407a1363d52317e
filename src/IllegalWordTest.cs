/*
 * Logs the result of filtering a fixed sample string once, at Start.
 */
using UnityEngine;

public class IllegalWordTest : MonoBehaviour 
{
	void Start()
	{
		Debug.Log(IllegalWordsUtils.Filter("蒋经国"));
	}

}
