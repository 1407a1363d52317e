// Stand-in for the NGUI toolkit's UIScrollView: moves its content (its own transform, with the clip
// offset of its panel going the other way) along the allowed axes, keeps it inside the panel and
// glides on with the momentum of a drag. UIDragScrollView hands it presses and drags.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom
	}

	public Movement movement = Movement.Horizontal;
	/// <summary>The axes a Custom movement allows.</summary>
	public Vector2 customMovement = new Vector2(1f, 0f);
	public bool restrictWithinPanel = true;
	/// <summary>Share of the momentum kept per second once the drag is released.</summary>
	public float dampenStrength = 0.02f;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	UIPanel mPanel;
	Vector3 mStartPosition;
	Vector2 mStartClipOffset;
	Vector3 mMomentum = Vector3.zero;
	bool mPressed;
	bool mDragStarted;

	void Awake()
	{
		mStartPosition = transform.localPosition;
		mStartClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
				mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set { mMomentum = value; }
	}

	public bool isDragging
	{
		get { return mPressed && mDragStarted; }
	}

	/// <summary>The bounds of the content, in the scroll view's space.</summary>
	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform, false); }
	}

	public bool canMoveHorizontally
	{
		get
		{
			return movement == Movement.Horizontal || movement == Movement.Unrestricted ||
				(movement == Movement.Custom && customMovement.x != 0f);
		}
	}

	public bool canMoveVertically
	{
		get
		{
			return movement == Movement.Vertical || movement == Movement.Unrestricted ||
				(movement == Movement.Custom && customMovement.y != 0f);
		}
	}

	/// <summary>Brings the content back to where it started and stops it.</summary>
	public void ResetPosition()
	{
		transform.localPosition = mStartPosition;
		if (panel != null)
			panel.clipOffset = mStartClipOffset;
		mMomentum = Vector3.zero;
	}

	/// <summary>Puts the content back inside the panel after its children changed.</summary>
	public void UpdatePosition()
	{
		RestrictWithinBounds(true);
	}

	/// <summary>Moves the content; the panel's clip region stays where it is on screen.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
	}

	/// <summary>
	/// Moves the content back inside the panel along the allowed axes; true when it had to move.
	/// The stand-in does not animate, so the move is instant either way.
	/// </summary>
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null)
			return false;
		Bounds b = bounds;
		Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
		if (!canMoveHorizontally)
			constraint.x = 0f;
		if (!canMoveVertically)
			constraint.y = 0f;
		if (constraint.sqrMagnitude > 0.1f)
		{
			MoveRelative(constraint);
			mMomentum = Vector3.zero;
			return true;
		}
		return false;
	}

	/// <summary>A press on the content starts or ends a drag.</summary>
	public void Press(bool pressed)
	{
		if (pressed)
		{
			mPressed = true;
			mDragStarted = false;
			mMomentum = Vector3.zero;
			return;
		}
		mPressed = false;
		if (mDragStarted && onDragFinished != null)
			onDragFinished();
		mDragStarted = false;
		if (restrictWithinPanel)
			RestrictWithinBounds(false);
		if (mMomentum == Vector3.zero && onStoppedMoving != null)
			onStoppedMoving();
	}

	/// <summary>Moves the content by the drag's delta along the allowed axes.</summary>
	public void Drag(Vector2 delta)
	{
		if (!mPressed || !enabled)
			return;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null)
				onDragStarted();
		}
		Vector3 offset = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
		if (movement == Movement.Custom)
			offset = new Vector3(offset.x * customMovement.x, offset.y * customMovement.y, 0f);
		MoveRelative(offset);
		float dt = Time.deltaTime > 0f ? Time.deltaTime : 1f / 60f;
		mMomentum = Vector3.Lerp(mMomentum, offset / dt, 0.5f);
	}

	void LateUpdate()
	{
		if (mPressed || mMomentum == Vector3.zero)
			return;
		float dt = Time.deltaTime;
		MoveRelative(mMomentum * dt);
		mMomentum *= Mathf.Pow(dampenStrength, dt);
		if (onMomentumMove != null)
			onMomentumMove();
		if (mMomentum.magnitude < 1f)
		{
			mMomentum = Vector3.zero;
			if (restrictWithinPanel)
				RestrictWithinBounds(false);
			if (onStoppedMoving != null)
				onStoppedMoving();
		}
	}

	/// <summary>
	/// Sets the scroll bars to how far the content is scrolled: 0 at the left or top, 1 at the right
	/// or bottom, 0 when it fits the panel. Bounds are measured anew every time.
	/// </summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null)
			return;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		if (horizontalScrollBar != null)
			horizontalScrollBar.value = ScrollValue(b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, false);
		if (verticalScrollBar != null)
			verticalScrollBar.value = ScrollValue(b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, true);
	}

	static float ScrollValue(float contentMin, float contentMax, float viewMin, float viewMax, bool fromMax)
	{
		float hidden = (contentMax - contentMin) - (viewMax - viewMin);
		if (hidden <= 0f)
			return 0f;
		float scrolled = fromMax ? contentMax - viewMax : viewMin - contentMin;
		return Mathf.Clamp01(scrolled / hidden);
	}
}
