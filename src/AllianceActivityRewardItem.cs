/*
 * Empty MonoBehaviour that has only an explicit parameterless constructor and no data or behavior.
 */
using UnityEngine;

public class AllianceActivityRewardItem : MonoBehaviour
{
	public AllianceActivityRewardItem ()
	{

	}
}
