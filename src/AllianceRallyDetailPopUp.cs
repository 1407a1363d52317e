using DB;
using UI;

/// <summary>
/// The detail dialog of a rally (or of a fallen knight march shown as one), opened by name with
/// the id of what it details: the rally's panel and its slot rows, seen from the side of the
/// player's alliance. Closing it stops both following the tables.
/// </summary>
public class AllianceRallyDetailPopUp : Dialog
{
	public AllianceRallyInfo rallyInfo;
	public AllianceRallySlotContainer slotContainer;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		long id = param != null ? param.data_id : 0;
		RallyData rally = DBManager.inst.DB_Rally.Get(id);
		RallyInfoData data = rally == null
			? new KnightRallyInfoData(id, true)
			: new RallyInfoData(id, rally.ownerAllianceId != PlayerData.inst.allianceId);
		rallyInfo.SetData(data);
		slotContainer.SetData(data);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		rallyInfo.Clear();
		slotContainer.Clear();
	}

	public class Parameter : DialogParameter
	{
		public long data_id;
	}
}
