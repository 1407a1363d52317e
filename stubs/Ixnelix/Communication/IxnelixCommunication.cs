// Stand-in for the publisher SDK's communication namespace. The game imports the namespace but calls
// none of its members, so only the namespace is provided.
namespace Ixnelix.Communication
{
	public static class IxnelixCommunication
	{
	}
}
