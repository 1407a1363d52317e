// Stand-in for Unity's GUIUtility: systemCopyBuffer is the clipboard. There is no system clipboard
// here, so it is kept for the running game.
namespace UnityEngine
{
	public class GUIUtility
	{
		public static string systemCopyBuffer { get; set; }
	}
}
