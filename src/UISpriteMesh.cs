/// <summary>
/// A sprite drawn as a mesh in the world (map banners and indicators); like any widget it keeps its
/// size and colour, which its owners change.
/// </summary>
public class UISpriteMesh : UIWidget
{
}
