// The namespace of the remote data models. The dungeon satchel screens import it without using any
// of its types yet.
namespace PrivetorRemote.Models
{
}
