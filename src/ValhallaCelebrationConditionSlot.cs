/*
 * One row of the earning-conditions list. It sets the row text and shows or hides the divider line
 * under it.
 */
using UnityEngine;

public class ValhallaCelebrationConditionSlot : MonoBehaviour
{
    #region Variable
    [SerializeField] private UILabel _labelDetail;
    [SerializeField] private UISprite _spriteLine;
    #endregion

    #region Function
    public void SetData(string content, bool showLine)
    {
        _labelDetail.text = content;
        NGUITools.SetActive(_spriteLine.gameObject, showLine);
    }
    #endregion
}
