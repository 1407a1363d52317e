/// <summary>
/// Uses the base rally slot's behaviour unchanged for a rally attacking a city.
/// </summary>
public class AllianceWar_MainDlg_City_Rally_Attack : AllianceWar_MainDlg_Rally_Slot
{
	
}
