/*
 * Shows one war target: an alliance-tagged name and portrait from the user record, and coordinates
 * from the city record. The location is kept so that a click can close the open dialog and all
 * popups and then move the map to the city tile.
 */
using System;
using UnityEngine;
using I2.Loc;
using DB;
using Obsanex.JsonContracts;
using UI;

public class AllianceWarTargetListSlot : MonoBehaviour
{
    [Serializable]
    public class Panel
    {
        public UITexture portrait;
        public UILabel userName;
        public UILabel location;
    }

    private long uid;
    private Coordinate location;
    /// <summary>
    /// True only when the last Setup found a city record; it guards the click handler.
    /// </summary>
    private bool hasLocation;

    [SerializeField]
    private AllianceWarTargetListSlot.Panel panel;

    /// <summary>
    /// User and city are looked up separately. Each part is filled only when its record exists;
    /// otherwise the previous user text stays and the location is cleared.
    /// </summary>
    public void Setup(long uid)
    {
        var user = DB.DBManager.inst.DB_User.Get(uid);
        var city = DB.DBManager.inst.DB_City.Get(uid);
        if (user != null)
        {
            var alliance = DB.DBManager.inst.DB_Alliance.Get(user.allianceId);
            if (alliance != null)
            {
                // The alliance acronym appears in brackets before the user name.
                panel.userName.text = string.Format("[{0}]{1}", alliance.allianceAcronym, user.userName);
            }
            else
            {
                panel.userName.text = user.userName;
            }

            CustomIconLoader.Instance.requestCustomIcon(panel.portrait, user.PortraitIconPath, user.Icon, false);
            LordTitlePayload.Instance.ApplyUserAvator(panel.portrait, user.LordTitle, 1);
        }

        if (city != null)
        {
            this.location = city.cityLocation;
            this.hasLocation = true;
            panel.location.text = this.location.ToString();
        }
        else
        {
            this.hasLocation = false;
            panel.location.text = string.Empty;
        }
    }

    public void OnTargetSlotClick()
    {
        // Without a known city location, the click does nothing.
        if (!hasLocation)
        {
            return;
        }
        // The open dialog and all popups are closed first, and then the map goes to the city's k,
        // x and y.
        UIManager.inst.CloseDlg(null);
        UIManager.inst.CloseAllPopup(null);
        LPTile tile = new LPTile();
        tile.k = location.K;
        tile.x = location.X;
        tile.y = location.Y;
        LinkerHub.Instance.LHGotoTile(tile);
    }

    public void Reset()
    {
        // Fills the labels by child path. The list popup's Reset calls this on its template.
        panel.portrait = transform.Find("Portrait").GetComponent<UITexture>();
        panel.userName = transform.Find("name").GetComponent<UILabel>();
        panel.location = transform.Find("Coord/LocationText").GetComponent<UILabel>();
    }
}
