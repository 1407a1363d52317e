/*
 * Three version kinds, Map, Bundle and Config, implicitly numbered 0 to 2.
 */
using UnityEngine;

public enum VersionType
{
	Map,
	Bundle,
	Config,
}
