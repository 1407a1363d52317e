// Stand-in for CodeStage AntiCheat's obscured types namespace. The game's files import it but use none
// of its types (ObscuredInt and the like), so it is declared empty.
namespace CodeStage.AntiCheat.ObscuredTypes
{
}
