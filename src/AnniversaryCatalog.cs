using System;
using UnityEngine;

/// <summary>
/// One tab on the left of the anniversary screens: its name, whether it is the selected one and a
/// notice mark. Clicking it raises OnCurrentCatalogClicked with its type and index (for the
/// package tabs, the package type shown).
/// </summary>
public class AnniversaryCatalog : MonoBehaviour
{
	public enum CatalogType
	{
		TOURNAMENT,
		IAP_PACKAGE,
		OTHER
	}

	public UILabel catalogName;
	public GameObject selectedMark;
	public GameObject noticeMark;

	public event Action<CatalogType, int> OnCurrentCatalogClicked;

	private CatalogType _catalogType;
	private int _catalogIndex;

	public void SetData(string name, CatalogType catalogType, int catalogIndex, bool selected, bool showNotice)
	{
		_catalogType = catalogType;
		_catalogIndex = catalogIndex;
		catalogName.text = name;
		NGUITools.SetActive(selectedMark, selected);
		NGUITools.SetActive(noticeMark, showNotice);
	}

	public void OnCatalogClick()
	{
		NGUITools.SetActive(selectedMark, true);
		if (OnCurrentCatalogClicked != null)
			OnCurrentCatalogClicked(_catalogType, _catalogIndex);
	}

	public void ClearData()
	{
		catalogName.text = string.Empty;
		NGUITools.SetActive(selectedMark, false);
		NGUITools.SetActive(noticeMark, false);
	}
}
