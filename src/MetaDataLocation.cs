using UnityEngine;
/// <summary>
/// mem  -  uses memory for loading,consuming more memory but the performance is better
/// disk -  uses hard disk for handling and loading the file, less consume of memory but slower to access
/// map -  uses memory mapped file, better load performance and less consume ot memory (low-memory)
/// </summary>

public enum MetaDataLocation
{
	mem,
	disk,
	map,
}
