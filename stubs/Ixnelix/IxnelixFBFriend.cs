// Stand-in for the publisher SDK's Facebook friend entry. The game only receives lists of them in
// callbacks it leaves empty, so no field is read.
namespace Ixnelix
{
	public class IxnelixFBFriend
	{
	}
}
