/*
 * Extends NGUI drag and drop so a dragged icon rises above other widgets and stays inside a box
 * set by two corner transforms. On release over a surface tagged as a drop target, it copies its
 * image onto that target; elsewhere it snaps back. Drag start remembers the parent and position,
 * and each move clamps the position. On a target, release reparents the item, may build or reuse a
 * target texture and, when not cloning, sends the item home and clears its texture.
 */
using UnityEngine;

public class UIDragDropItemEx : UIDragDropItem
{
	protected const string DROP_OBJ_TAG = "DragDropTarget";

	public GameObject topViewNode;

	public Transform leftTopTransform;

	public Transform rightBottomTransform;

	/// <summary>
	/// Set in OnDestroy so the helpers below do nothing once the object is destroyed.
	/// </summary>
	private bool _isDestroyed;

	private Transform _dropItemParent;

	private Vector3 _dropItemOriginPosition;

	protected virtual string DragImagePath
	{
		get
		{
			return string.Empty;
		}
	}

	protected virtual bool GenerateNewSurface
	{
		get
		{
			return true;
		}
	}

	private void OnDestroy()
	{
		_isDestroyed = true;
	}

	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();
		// The parent and position saved here are restored by ResetDropItem.
		_dropItemParent = base.transform.parent;
		_dropItemOriginPosition = base.transform.localPosition;
		if (topViewNode != null)
		{
			// Reparenting under the top view node lets the item draw above its original container.
			base.transform.parent = topViewNode.transform;
		}
		BringForward();
	}

	protected override void OnDragDropMove(Vector2 delta)
	{
		base.OnDragDropMove(delta);
		// Clamping happens only when both corners are set.
		if (!(leftTopTransform == null) && !(rightBottomTransform == null))
		{
			float x = 0f;
			float y = 0f;
			// x is clamped between the left and right corners and y between the bottom and top,
			// since y grows upward. Example: corners at (-100, 50) and (100, -50) turn (130, -80)
			// into (100, -50).
			x = Mathf.Clamp(mTrans.localPosition.x, leftTopTransform.localPosition.x, rightBottomTransform.localPosition.x);
			y = Mathf.Clamp(mTrans.localPosition.y, rightBottomTransform.localPosition.y, leftTopTransform.localPosition.y);
			// z is forced to 0.
			mTrans.localPosition = new Vector3(x, y, 0f);
		}
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
		BringBackward();
		// Uses Contains, so any tag that includes the target text matches.
		if (surface.tag.Contains(DROP_OBJ_TAG))
		{
			base.transform.parent = surface.transform.parent;
			base.transform.localPosition = Vector3.zero;
			if (GenerateNewSurface)
			{
				UITexture componentInChildren = base.gameObject.GetComponentInChildren<UITexture>();
				UITexture componentInChildren2 = surface.gameObject.GetComponentInChildren<UITexture>();
				GameObject gameObject;
				// When the target has no texture, a copy of this item is made under the target's
				// parent, enabled, and named and tagged as a drop target so later drops can land
				// on it.
				if (componentInChildren2 == null)
				{
					gameObject = NGUITools.AddChild(surface.transform.parent.gameObject, base.gameObject);
					if (gameObject != null)
					{
						EnableGeneratedObject(gameObject);
						gameObject.tag = gameObject.name = DROP_OBJ_TAG;
						componentInChildren2 = gameObject.GetComponentInChildren<UITexture>();
					}
				}
				string text;
				// The image is rebuilt only when both textures exist and the source is not the
				// missing-icon texture; the path is DragImagePath followed by the source texture's
				// name.
				if (componentInChildren2 != null && componentInChildren != null && componentInChildren.mainTexture != null && componentInChildren.mainTexture.name != "icon_missing")
				{
					BuilderFactory instance = BuilderFactory.Instance;
					UITexture target = componentInChildren2;
					text = DragImagePath;
					instance.HandyBuild(target, text + componentInChildren.mainTexture.name);
				}
			}
			// When not cloning, the original returns to its start and loses its texture, so the
			// image appears to move to the target.
			if (!cloneOnDrag)
			{
				ResetDropItem();
				ClearCurrentTexture();
			}
		}
		else
		{
			ResetDropItem();
		}
	}

	protected void EnableGeneratedObject(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		UITexture componentInChildren = obj.GetComponentInChildren<UITexture>();
		if (componentInChildren != null)
		{
			componentInChildren.enabled = true;
		}
		BoxCollider componentInChildren2 = obj.GetComponentInChildren<BoxCollider>();
		if (componentInChildren2 != null)
		{
			componentInChildren2.enabled = true;
		}
		UIPanel componentInChildren3 = obj.GetComponentInChildren<UIPanel>();
		if (componentInChildren3 != null)
		{
			componentInChildren3.enabled = true;
		}
		// GetComponentInParent also finds a component on obj itself; the copy gets this item's
		// bounds and becomes a non-cloning draggable.
		UIDragDropItemEx componentInParent = obj.GetComponentInParent<UIDragDropItemEx>();
		if (componentInParent != null)
		{
			componentInParent.enabled = true;
			componentInParent.cloneOnDrag = false;
			componentInParent.leftTopTransform = leftTopTransform;
			componentInParent.rightBottomTransform = rightBottomTransform;
		}
	}

	protected void BringForward()
	{
		if (!_isDestroyed)
		{
			NGUITools.BringForward(base.gameObject);
			UIPanel component = base.gameObject.GetComponent<UIPanel>();
			if (component != null)
			{
				// Order 2 while dragging; BringBackward sets it back to 0 on release.
				component.sortingOrder = 2;
			}
		}
	}

	protected void BringBackward()
	{
		if (!_isDestroyed)
		{
			UIPanel component = base.gameObject.GetComponent<UIPanel>();
			if (component != null)
			{
				component.sortingOrder = 0;
			}
		}
	}

	protected void ResetDropItem()
	{
		if (!_isDestroyed)
		{
			base.transform.parent = _dropItemParent;
			base.transform.localPosition = _dropItemOriginPosition;
		}
	}

	/// <summary>
	/// With destroyObject true the whole object is destroyed instead of only having its texture
	/// cleared.
	/// </summary>
	protected void ClearCurrentTexture(bool destroyObject = false)
	{
		if (!_isDestroyed)
		{
			if (destroyObject)
			{
				Object.Destroy(base.gameObject);
				return;
			}
			UITexture componentInChildren = base.gameObject.GetComponentInChildren<UITexture>();
			if (componentInChildren != null)
			{
				componentInChildren.mainTexture = null;
			}
		}
	}
}
