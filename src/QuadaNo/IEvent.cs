namespace QuadaNo
{
	/// <summary>
	/// An event of the EventManager bus; its type string picks the listeners.
	/// </summary>
	public interface IEvent
	{
		string GetEventType();
	}
}
