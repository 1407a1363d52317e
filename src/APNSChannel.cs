/// <summary>
/// Runs the same payload handling as GCMChannel, adding no members of its own.
/// </summary>
public class APNSChannel : GCMChannel
{

}
