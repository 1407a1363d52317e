/// <summary>
/// A war report mail's payload as deserialized from JSON: the report body sits under "data".
/// </summary>
public class WarReport
{
	public WarReportContent data;
}
