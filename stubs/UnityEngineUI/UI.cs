// Stand-in for Unity's UI package (UnityEngine.UI): files import it but use none of its types. An
// empty namespace is only seen inside the assembly that declares it, so it is compiled with the game.
namespace UnityEngine.UI { }
