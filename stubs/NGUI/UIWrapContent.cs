// Stand-in for the NGUI toolkit's UIWrapContent: a fixed set of children, itemSize apart along the
// scroll view's axis, is re-used as the content scrolls. A child that falls more than half the
// span behind the visible centre jumps the whole span ahead and onInitializeItem fills it for its
// new place (realIndex: its position in items, negative going down). Children far outside the
// panel are deactivated when cullContent is set.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	/// <summary>With minIndex equal to maxIndex the content wraps without end.</summary>
	public int minIndex;
	public int maxIndex;
	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal;
	protected bool mFirstTime = true;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mScroll != null)
			mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
		mFirstTime = false;
	}

	protected virtual void OnMove(UIPanel panel)
	{
		WrapContent();
	}

	/// <summary>Takes the children in order along the axis and lines them up from the origin.</summary>
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView())
			return;
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i)
			mChildren.Add(mTrans.GetChild(i));
		if (mHorizontal)
			mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else
			mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		ResetChildPositions();
	}

	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null)
			return false;
		if (mScroll.movement == UIScrollView.Movement.Horizontal)
			mHorizontal = true;
		else if (mScroll.movement == UIScrollView.Movement.Vertical)
			mHorizontal = false;
		else
			return false;
		return true;
	}

	/// <summary>Lines the children up from the origin, each told the item it now stands for.</summary>
	void ResetChildPositions()
	{
		for (int i = 0, imax = mChildren.Count; i < imax; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	public virtual void WrapContent()
	{
		if (mPanel == null || mChildren.Count == 0)
			return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; ++i)
			corners[i] = mTrans.InverseTransformPoint(corners[i]);
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		bool allWithinRange = true;
		float ext2 = extents * 2f;

		if (mHorizontal)
		{
			float min = corners[0].x - itemSize;
			float max = corners[2].x + itemSize;
			for (int i = 0, imax = mChildren.Count; i < imax; ++i)
			{
				Transform t = mChildren[i];
				float distance = t.localPosition.x - center.x;
				if (distance < -extents || distance > extents)
				{
					Vector3 pos = t.localPosition;
					pos.x += distance < 0f ? ext2 : -ext2;
					distance = pos.x - center.x;
					int realIndex = Mathf.RoundToInt(pos.x / itemSize);
					if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
					{
						t.localPosition = pos;
						UpdateItem(t, i);
					}
					else
					{
						allWithinRange = false;
					}
				}
				else if (mFirstTime)
				{
					UpdateItem(t, i);
				}
				if (cullContent)
				{
					distance += mPanel.clipOffset.x - mTrans.localPosition.x;
					NGUITools.SetActive(t.gameObject, distance > min && distance < max);
				}
			}
		}
		else
		{
			float min = corners[0].y - itemSize;
			float max = corners[2].y + itemSize;
			for (int i = 0, imax = mChildren.Count; i < imax; ++i)
			{
				Transform t = mChildren[i];
				float distance = t.localPosition.y - center.y;
				if (distance < -extents || distance > extents)
				{
					Vector3 pos = t.localPosition;
					pos.y += distance < 0f ? ext2 : -ext2;
					distance = pos.y - center.y;
					int realIndex = Mathf.RoundToInt(pos.y / itemSize);
					if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
					{
						t.localPosition = pos;
						UpdateItem(t, i);
					}
					else
					{
						allWithinRange = false;
					}
				}
				else if (mFirstTime)
				{
					UpdateItem(t, i);
				}
				if (cullContent)
				{
					distance += mPanel.clipOffset.y - mTrans.localPosition.y;
					NGUITools.SetActive(t.gameObject, distance > min && distance < max);
				}
			}
		}
		mScroll.restrictWithinPanel = !allWithinRange;
	}

	/// <summary>Tells onInitializeItem which item the child now stands for.</summary>
	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null)
			return;
		int realIndex = mScroll.movement == UIScrollView.Movement.Vertical
			? Mathf.RoundToInt(item.localPosition.y / itemSize)
			: Mathf.RoundToInt(item.localPosition.x / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}
