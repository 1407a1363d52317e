/*
 * Clickable category tab: one localized name fills both labels, and the selected look is shown or
 * hidden by toggling the selected label's parent object. Clicking an unselected tab clears every
 * sibling tab under the same parent, selects itself and passes its id to OnCategoryClicked.
 */
using UnityEngine;

public class Category : MonoBehaviour {
    [SerializeField]
    private UILabel _labelSelected;
    [SerializeField]
    private UILabel _labelUnselected;

    public System.Action<object> OnCategoryClicked;

    private object _categoryId;
    private string _categoryNameKey;
    private bool _selected = false;

    public void SetData(object categoryId, string categoryNameKey = "", bool showSelected = false) 
    {
        _categoryId = categoryId;
        _categoryNameKey = categoryNameKey;

        // The id "all" always starts selected, whatever showSelected says; categoryId must not be
        // null because ToString is called on it.
        ResetCategory(_categoryId.ToString() == "all" || showSelected);
        UpdateUI();
    }

    public void ResetCategory(bool showSelected = false)
    {
        _selected = showSelected;
        
        NGUITools.SetActive(_labelSelected.transform.parent.gameObject, showSelected);
    }

    public void OnCategoryClick()
    {
        // A click on the tab that is already selected does nothing, so the callback fires only
        // when the selection changes.
        if (_selected)
            return;

        ResetAllCategory();

        ResetCategory(true);

        if (OnCategoryClicked != null)
            OnCategoryClicked(_categoryId);
    }

    private void ResetAllCategory()
    {
        // The parent's children include this tab, so it is deselected along with the others and
        // then reselected on the next step.
        var categoryList = transform.parent.GetComponentsInChildren<Category>();
        if (categoryList != null)
        {
            foreach (var category in categoryList)
            {
                category.ResetCategory();
            }
        }
    }

    private void UpdateUI()
    { 
        var categoryName = Utils.XLAT(_categoryNameKey);
        _labelSelected.text = _labelUnselected.text = categoryName;
    }
}
