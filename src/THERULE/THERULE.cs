// The game's THERULE namespace. The dragon skill callbacks import it without using any of its
// types yet.
namespace THERULE
{
}
