/*
 * Positions and shows an equipment tooltip beside a given sprite, with an arrow on the side that
 * faces that sprite.
 */
using UnityEngine;

public class ReportItemTooltip : MonoBehaviour
{

    public UISprite icon;
    public UILabel itemLevel;    public UILabel description;
    public UILabel nameBasic;
    public UILabel nameCommon;
    public UILabel nameUncommon;
    public UILabel nameRare;
    public UILabel nameEpic;
    public UILabel nameLegendary;
    public UISprite leftSideArrow;
    public UISprite rightSideArrow;    private const string defaultItem = "helmet";    private bool _initialized = false;
    public void Init()
    {
        if (!_initialized)
        {
            _initialized = true;
        }
    }

    public void Show(Hero_EquipmentData item, UISprite resItem)
    {
        ClearData();
        // Falls back to the "helmet" sprite when the asset name is null or empty; the level is
        // always shown as 1.
        icon.spriteName = (!string.IsNullOrEmpty(item.Asset_Filename) ? item.Asset_Filename : defaultItem);
        itemLevel.text = 1.ToString();
        description.text = I2.Loc.ScriptLocalization.Get(item.LOC_Description_ID);
        Transform parent = gameObject.transform.parent;

        int arrowWith = leftSideArrow.width;
        Vector3 resPos = UI.UIManager.inst.ui2DCamera.WorldToScreenPoint(resItem.transform.position);
        // The tooltip is parented to resItem for a moment so its local x is measured from that
        // sprite; setting parent back afterwards keeps the resulting world position.
        gameObject.transform.parent = resItem.gameObject.transform;
        // A sprite on the left half of the screen puts the tooltip to its right with the left
        // arrow: a width of 100 and an arrow width of 20 give x = 50 + 10 = 60, using integer
        // halves.
        if (resPos.x < Screen.width / 2)
        {
            rightSideArrow.gameObject.SetActive(false);
            leftSideArrow.gameObject.SetActive(true);
            gameObject.transform.localPosition = new Vector3(resItem.width / 2 + arrowWith / 2, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
        }
        else
        {
            rightSideArrow.gameObject.SetActive(true);
            leftSideArrow.gameObject.SetActive(false);
            // On the right half the tooltip sits half an arrow width to the left of the sprite's
            // origin, and the right arrow shows.
            gameObject.transform.localPosition = new Vector3(0 - arrowWith / 2, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
        }
        gameObject.transform.parent = parent;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void ClearData()
    {
    }}
