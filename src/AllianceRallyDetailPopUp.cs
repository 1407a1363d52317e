using UI;

/// <summary>
/// The detail dialog of a rally (or of a fallen knight march shown as one), opened by name with
/// the id of what it details.
/// </summary>
public class AllianceRallyDetailPopUp : Dialog
{
	public class Parameter : DialogParameter
	{
		public long data_id;
	}
}
