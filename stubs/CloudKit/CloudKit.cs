// Stand-in for the iOS CloudKit plugin (namespace CloudKit). The game's files import the namespace;
// none of them calls into it yet, so it holds no types.
namespace CloudKit
{
}
