// The dragon knight dungeon's namespace. The talent and satchel renderers import it without using
// any of its types yet.
namespace NextLevelDungeon
{
}
