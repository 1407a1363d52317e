/*
 * Row component that puts one requirement description string into its label.
 */
using UnityEngine;

public class AllianceRequirementItem : MonoBehaviour
{
	public UILabel content;

	public AllianceRequirementItem()
	{

	}

	public void SetData(string data)
	{
		content.text = data;
	}
}
