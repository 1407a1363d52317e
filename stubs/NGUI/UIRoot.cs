// Stand-in for the NGUI toolkit's UIRoot: the top of the UI, with the virtual screen height it scales to.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
