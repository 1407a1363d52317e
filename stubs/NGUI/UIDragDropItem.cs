// Stand-in for the NGUI toolkit's UIDragDropItem: an object that follows a drag (OnDragStart, OnDrag
// and OnDragEnd messages) and is dropped on the object under the touch. With cloneOnDrag a copy is
// dragged and the copy is destroyed after the drop; otherwise the item goes back to its parent.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public bool cloneOnDrag;

	protected Transform mTrans;
	protected Transform mParent;
	protected bool mDragging;

	protected virtual void Awake()
	{
		mTrans = transform;
	}

	void OnDragStart()
	{
		if (!enabled)
			return;
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
			item.mTrans = clone.transform;
			item.mDragging = true;
			item.OnDragDropStart();
		}
		else
		{
			mDragging = true;
			OnDragDropStart();
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (mDragging && enabled)
			OnDragDropMove(delta);
	}

	void OnDragEnd()
	{
		if (!mDragging)
			return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	/// <summary>The drag begins: the item remembers its parent and stops taking touches itself.</summary>
	protected virtual void OnDragDropStart()
	{
		mParent = mTrans.parent;
		Collider col = GetComponent<Collider>();
		if (col != null)
			col.enabled = false;
	}

	/// <summary>The item moves with the drag.</summary>
	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	/// <summary>The item is let go over surface (null over nothing).</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (!cloneOnDrag)
		{
			Collider col = GetComponent<Collider>();
			if (col != null)
				col.enabled = true;
			mTrans.parent = mParent;
		}
		else
		{
			mTrans.parent = null;
			Destroy(gameObject);
		}
	}
}
