// Stand-in for the NGUI toolkit's UICenterOnChild: when a drag of its scroll view ends (or on
// Recenter) the child nearest the panel's centre is brought to the centre and reported to onCenter.
// The stand-in moves the content at once instead of springing it.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	void Start()
	{
		Recenter();
	}

	void OnDragFinished()
	{
		if (enabled)
			Recenter();
	}

	public void Recenter()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView == null)
				return;
			mScrollView.onDragFinished = OnDragFinished;
		}
		UIPanel panel = mScrollView.panel;
		if (panel == null)
			return;
		Vector3[] corners = panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		float min = float.MaxValue;
		Transform closest = null;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeInHierarchy)
				continue;
			float sqrDist = (t.position - panelCenter).sqrMagnitude;
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
			}
		}
		if (closest == null)
			return;
		mCenteredObject = closest.gameObject;
		Transform panelTrans = panel.cachedTransform;
		Vector3 cp = panelTrans.InverseTransformPoint(closest.position);
		Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
		Vector3 offset = cc - cp;
		if (!mScrollView.canMoveHorizontally)
			offset.x = 0f;
		if (!mScrollView.canMoveVertically)
			offset.y = 0f;
		offset.z = 0f;
		mScrollView.currentMomentum = Vector3.zero;
		mScrollView.MoveRelative(offset);
		if (onCenter != null)
			onCenter(mCenteredObject);
	}
}
