using UnityEngine;

/// <summary>
/// A drag of a finger (or the mouse) over the screen, as handed to the drag handlers: where the
/// finger is now, in screen pixels.
/// </summary>
public class DragGesture
{
	public Vector2 Position;
}
