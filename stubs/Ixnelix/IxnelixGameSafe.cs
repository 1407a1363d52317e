// Stand-in for the publisher SDK's game-safety namespace. The game's files import it but use none of
// its types, so it is declared empty.
namespace IxnelixGameSafe
{
}
