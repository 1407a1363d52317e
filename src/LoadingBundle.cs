/*
 * Pairs a name with a loaded Unity AssetBundle; it holds data only.
 */
using UnityEngine;

public class LoadingBundle
{
	public string name;
	public AssetBundle ab;
}
