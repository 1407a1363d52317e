// Stand-in for the publisher SDK's remote services namespace (Ixrafen.U3D.RemoteServices); the game
// imports it in TeleportHighlight but takes nothing from it.
namespace Ixrafen.U3D.RemoteServices
{
}
