/*
 * Shows the info dialog for an alliance portal or hero hall tile, and lets rank R4 or R5 members
 * take the building back. The tile type comes from the popup parameter and defaults to the portal
 * when none is given. That type picks the title and text, and decides which building's location is
 * used. Demolishing goes through a confirmation box, and only the yes callback sends the map
 * request.
 */
using UnityEngine;
using DB;
using UI;



public class AlliancePortalInfoPopup : Popup
{
    public class Parameter : PopupParameter
    {
        /// <summary>
        /// This default is always overwritten by the constructor, since Parameter has no other
        /// constructor.
        /// </summary>
        private TileType tileType = TileType.AlliancePortal;
        public Parameter(TileType type)
        {
            tileType = type;
        }

        public TileType TileType
        {
            get { return tileType; }
        }
    }

    public UIButton demolishBtn;
    public UILabel dlgTitle;
    public UILabel content;
    TileType tileType;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        if (orgParam == null)
        {
            tileType = TileType.AlliancePortal;
        }
        else
        {
            tileType = (orgParam as Parameter).TileType;
        }
        UpdateDemolishBtnState();
        UpdateStaticInfo();
    }

    void UpdateStaticInfo()
    {
        // Any type other than AlliancePortal gets the hero hall texts.
        dlgTitle.text = (tileType == TileType.AlliancePortal) ? Utils.XLAT("alliance_portal_uppercase_name") : Utils.XLAT("alliance_hero_hall_title");
        content.text = (tileType == TileType.AlliancePortal) ? Utils.XLAT("alliance_portal_description") : Utils.XLAT("alliance_hero_hall_description");
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnOkayBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnDemolishBtnPressed()
    {
        string tileName = string.Empty;
        switch (tileType)
        {
            case TileType.AlliancePortal:
                // The display name is taken from the building's map location. Other tile types
                // leave the name empty, and the check below then returns before any confirmation
                // is shown.
                tileName = AllianceBuildUtils.GetAllianceBuildingName(tileType, DBManager.inst.DB_AlliancePortal.GetAlliancePortalData().Location);
                break;
            case TileType.AllianceValhalla:
                tileName = AllianceBuildUtils.GetAllianceBuildingName(tileType, DBManager.inst.DB_AllianceValhalla.GetMyValhallaData().Location);
                break;
            default:
                break;
        }
        if (string.IsNullOrEmpty(tileName))
            return;

        string name = I2.Loc.ScriptLocalization.Get(tileName, true);
        string description = string.Format(I2.Loc.ScriptLocalization.Get("alliance_buildings_confirm_demolish_description", true), name);
        string okText = I2.Loc.ScriptLocalization.Get("alliance_buildings_confirm_placement_button", true);
        string cancelText = I2.Loc.ScriptLocalization.Get("id_uppercase_cancel", true);
        string confirmText = I2.Loc.ScriptLocalization.Get("id_uppercase_confirm", true);

        // ConfirmDemolish runs only when the yes button is chosen. The cancel callback is null, so
        // cancelling leaves this popup open.
        UIManager.inst.ShowConfirmationBox(okText, description, cancelText, confirmText,
            ChooseConfirmationBox.ButtonState.YELLOW_YES_NO,
            ConfirmDemolish, null);
    }

    void ConfirmDemolish()
    {
        // The request carries the building's k, x and y coordinates for the selected tile type.
        // Other types send nothing but still close the popup.
        var package = new System.Collections.Hashtable();

        switch (tileType)
        {
            case TileType.AlliancePortal:
                {
                    package["k"] = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData().Location.K;
                    package["x"] = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData().Location.X;
                    package["y"] = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData().Location.Y;
                    // The request is sent with no response callback.
                    MessageHub.inst.GetPortByAction("Map:takeBackAllianceBuilding").SendRequest(package, null);
                    break;
                }
            case TileType.AllianceValhalla:
                {
                    package["k"] = DBManager.inst.DB_AllianceValhalla.GetMyValhallaData().Location.K;
                    package["x"] = DBManager.inst.DB_AllianceValhalla.GetMyValhallaData().Location.X;
                    package["y"] = DBManager.inst.DB_AllianceValhalla.GetMyValhallaData().Location.Y;
                    MessageHub.inst.GetPortByAction("Map:takeBackAllianceBuilding").SendRequest(package, null);
                    break;
                }
            default:
                break;
        }

        
        // The popup closes right away, without waiting for the server's reply.
        OnCloseBtnPressed();
    }

    void UpdateDemolishBtnState()
    {
        bool isR5 = Utils.IsR5Member();
        bool isR4 = Utils.IsR4Member();
       
        demolishBtn.isEnabled = (isR4 || isR5); // < Only R5/R4 allowed to access;
    }
}
