/// <summary>
/// Holds one channel number and two byte-sized message-type codes as constants.
/// </summary>
public class PushConfig
{
	public const int SystemChannel = 100;
	public const byte Push = 90;
	public const byte Chat = 100;
}
