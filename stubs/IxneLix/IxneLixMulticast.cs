// Stand-in for the publisher SDK's group messaging namespaces (IxneLixBiP, IxneLixExtensions,
// IxneLixMulticast). The game's files import them; only the group member type is named (as the
// sender of a group message), and nothing reads it yet.
namespace IxneLixBiP
{
}

namespace IxneLixBiP.Events
{
}

namespace IxneLixExtensions
{
}

namespace IxneLixMulticast
{
}

namespace IxneLixMulticast.Models
{
    /// <summary>A member of a message group.</summary>
    public class GroupMember
    {
    }
}
