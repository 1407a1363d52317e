// Stand-in for the WeTest automation agent, a component that lets the WeTest test tools drive the
// game from outside. Those tools are not here; the component only marks the object it is added to.
using UnityEngine;

namespace WeTest.U3DAutomation
{
	public class U3DAutomationBehaviour : MonoBehaviour
	{
	}
}
