// Stand-in for the RTM chat client's RTM namespace. The loading state that imports it reaches chat
// through the game's own managers and uses none of its types, so it is declared empty.
namespace RTM
{
}
