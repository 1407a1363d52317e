using System;
using UnityEngine;

/// <summary>
/// One category button of the Merlin trials' exchange store; a press reports its category.
/// </summary>
public class MerlinTrialsExchangeCatalog : MonoBehaviour
{
    [SerializeField] private UILabel _labelName;

    public event Action<string> OnCategoryClicked;

    private string _category;

    public void SetData(string category)
    {
        _category = category;
        _labelName.text = Utils.XLAT("trial_exchange_category_" + category);
    }

    public void OnClick()
    {
        if (OnCategoryClicked != null)
        {
            OnCategoryClicked(_category);
        }
    }
}
