/// <summary>
/// Wraps the report body under a data field for JSON deserialization.
/// </summary>
public class FallenKnightReport
{
	public FallenKnightReportContent data;
}
