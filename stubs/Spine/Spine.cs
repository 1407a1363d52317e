// Stand-in for the Spine skeletal animation runtime (namespaces Spine and Spine.Unity): the game's
// callers in the build only import its namespaces so far.
namespace Spine
{
}

namespace Spine.Unity
{
}
