/// <summary>
/// Uses the base march slot's layout unchanged for a march attacking a city.
/// </summary>
public class AllianceWar_MainDlg_City_March_Attack : AllianceWar_MainDlg_March_Slot
{
	
}
