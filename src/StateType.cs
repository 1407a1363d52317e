/// <summary>
/// The lifecycle levels of a screen by name, to compare with UIControler.States.currentState.
/// </summary>
public static class StateType
{
	/// <summary>
	/// Shown on screen (with or without the focus).
	/// </summary>
	public const int Showing = UI.UIControler.States.STATES_DISPALYED;
}
