// Stand-in for the LitJson library's namespace. The game's files import it but use none of its types,
// so it is declared empty.
namespace LitJson
{
}
