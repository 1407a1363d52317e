// Stand-in for the PureMVC framework's interfaces namespace. The game's files import it but use none
// of its types, so it is declared empty.
namespace PureMVC.Interfaces
{
}
