/// <summary>
/// Lays out a city march from the defending side. The target player and location go on the left and
/// the marching owner on the right, and the timer is drawn at once.
/// </summary>
public class AllianceWar_MainDlg_City_March_Defense : AllianceWar_MainDlg_March_Slot
{
	public override void Setup(long marchId)
	{
		DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(marchId);
		if (marchData != null)
		{
			data.marchId = marchId;
			SetLeftItems(marchData, DB.DBManager.inst.DB_User.Get(marchData.targetUid), marchData.targetLocation);
			SetRightItems(marchData, DB.DBManager.inst.DB_User.Get(marchData.ownerUid), marchData.ownerLocation);
			OnSecond(NetServerTime.inst.ServerTimestamp);
		}
	}
}
