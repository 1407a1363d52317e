// The war target list slot imports this namespace of the game's without using anything from it;
// declaring it lets its using line resolve.
namespace Obsanex.JsonContracts
{
}
