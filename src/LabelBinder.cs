using UnityEngine;

/// <summary>
/// Fills the labels of a prefab in order: the first text goes to the first label, and so on.
/// </summary>
public class LabelBinder : MonoBehaviour
{
	public UILabel[] labels;

	public void SetLabels(params string[] texts)
	{
		for (int i = 0; i < labels.Length && i < texts.Length; i++)
		{
			labels[i].text = texts[i];
		}
	}
}
