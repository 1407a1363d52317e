// Stand-in for the SimpleJSON parser (namespace SimpleJSON). The game's files import the namespace;
// none of the files in the build calls into it yet, so it holds no types.
namespace SimpleJSON
{
}
