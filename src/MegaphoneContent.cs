/// <summary>
/// One player broadcast: who sent it and what it says.
/// </summary>
public class MegaphoneContent
{
	public string userName;
	public string message;

	public MegaphoneContent(string userName, string message)
	{
		this.userName = userName;
		this.message = message;
	}
}
