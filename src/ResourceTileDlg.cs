/*
 * OnShow takes the tile location from its parameter, fills the labels at once and hooks OnSecond
 * to the oscillator's second tick, so Refresh reruns every second until OnHide unhooks it. Each
 * Refresh looks up the march the tile references and shows its troop total and time left.
 */
using DB;
using UI;

/// <summary>
/// Shows the player's own gathering on a resource tile: the troops gathering and the time left.
/// It closes itself once the tile holds no gathering march of the player.
/// </summary>
public class ResourceTileDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        public Coordinate location;
    }

    public UILabel troopCount;
    public UILabel gatherTime;

    private Coordinate m_Location;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // Without a Parameter, m_Location keeps the location of the previous show.
        if (param != null)
            m_Location = param.location;
        Refresh();
        Oscillator.Instance.secondEvent += OnSecond;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int serverTime)
    {
        Refresh();
    }

    private void Refresh()
    {
        MarchData march = GetGatheringMarch();
        if (march == null)
        {
            UIManager.inst.CloseDlg();
            return;
        }
        troopCount.text = Utils.FormatThousands(march.troopsInfo.totalCount.ToString());
        // Clamped at zero, so a march whose endTime has passed shows 0 instead of a negative time
        // (endTime 1000 at server time 1005 gives 0).
        gatherTime.text = Utils.FormatTime(System.Math.Max(0L, march.endTime - NetServerTime.inst.ServerTimestamp), false, true);
    }

    private MarchData GetGatheringMarch()
    {
        TileData tile = PVPMapData.MapData.GetReferenceAt(m_Location);
        if (tile == null)
            return null;
        MarchData march = DBManager.inst.DB_March.Get(tile.MarchID);
        // A march of another player, or one not gathering, counts as none, so the dialog closes.
        if (march == null || march.ownerUid != PlayerData.inst.uid || march.state != MarchData.MarchState.gathering)
            return null;
        return march;
    }
}
