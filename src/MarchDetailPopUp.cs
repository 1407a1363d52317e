/*
 * Opened with a march id, it looks the march up in the local march table and shows the owner's
 * name and the troop total.
 */
using DB;
using UI;

/// <summary>
/// Shows one march: whose it is and how many troops it carries.
/// </summary>
public class MarchDetailPopUp : Popup
{
    public class Parameter : PopupParameter
    {
        public long marchId;
    }

    public UILabel title;
    public UILabel troopsCount;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        // A missing or mistyped parameter and an unknown id both give a null march, so either one
        // closes the popup at once.
        MarchData march = param != null ? DBManager.inst.DB_March.Get(param.marchId) : null;
        if (march == null)
        {
            OnCloseHandler();
            return;
        }
        title.text = march.ownerUserName;
        troopsCount.text = Utils.FormatThousands(march.troopsInfo.totalCount.ToString());
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
