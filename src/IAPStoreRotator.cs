/*
 * Runs a carousel of bundle panels with one toggle knob per bundle, advanced by a timed tween.
 * SetPackageList rebuilds the panels and knobs. Update counts time and tweens the wrap content
 * left, calling WrapContent on every frame of the tween so panels recycle, and OnTweenFinished
 * recenters. UICenterOnChild reports the centered panel to OnCenter, which sets the name label and
 * a knob. The index of the toggled knob picks the package for the detail popup.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class IAPStoreRotator : MonoBehaviour
{
	/// <summary>
	/// Seconds to wait between automatic advances.
	/// </summary>
	private const float ROTATOR_INTERVAL = 5f;

	public UILabel m_PackageName;
	public GameObject m_PackagePrefab;
	public UIWrapContent m_WrapContent;
	public UICenterOnChild m_Center;
	public UIGrid m_PackageGrid;
	public UIScrollView m_PackageScrollView;

	public GameObject m_KnobPrefab;
	public UIGrid m_KnobGrid;

	List<IAPStorePackagePanel> m_ItemPackageList = new List<IAPStorePackagePanel>();
	List<UIToggle> m_KnobList = new List<UIToggle>();

	private List<IAPStorePackage> m_Packages;

	private float m_RotatorSeconds;
	private bool m_Rotating;
	private TweenPosition m_TweenPosition;

	public void SetPackageList(List<IAPStorePackage> packages)
	{
		m_Packages = packages;

		UpdateItemPackages();
	}

	public void OnShowPackageDetail()
	{
		IAPBuyConfirmPopup.Parameter p = new IAPBuyConfirmPopup.Parameter();
		// Relies on a knob being toggled on, since GetSelectedIndex returns -1 when none is.
		p.package = m_Packages[GetSelectedIndex()];
		UIManager.inst.OpenPopup("IAPBuyConfirmPopup", p);
	}

	void StopRotator()
	{
		m_RotatorSeconds = 0f;
		m_Rotating = false;

		if (m_TweenPosition)
		{
			m_TweenPosition.enabled = false;
		}
	}

	void Update()
	{
		// With two or fewer bundles the carousel never rotates and the timer stays at zero.
		if (m_Packages == null || m_Packages.Count <= 2)
		{
			StopRotator();
			return;
		}

		// Dragging resets the timer, so rotation resumes only after five seconds without a drag.
		if (m_PackageScrollView.isDragging)
		{
			StopRotator();
			return;
		}

		if (m_RotatorSeconds > ROTATOR_INTERVAL)
		{
			m_RotatorSeconds = 0f;

			var endValue = m_WrapContent.transform.localPosition;
			// Each advance shifts the content 860 units left over one second.
			endValue.x -= 860f;

			m_TweenPosition = TweenPosition.Begin(m_WrapContent.gameObject, 1.0f, endValue);
			m_TweenPosition.SetOnFinished(OnTweenFinished);
			m_Rotating = true;
		}
		else
		{
			m_RotatorSeconds += Time.deltaTime;
		}

		if (m_Rotating)
		{
			m_WrapContent.WrapContent();
		}
	}

	void OnTweenFinished()
	{
		m_Rotating = false;
		// After the tween ends, snaps the nearest panel to the center.
		m_Center.Recenter();
	}

	void ClearItemPackages()
	{
		foreach (var item in m_KnobList)
		{
			item.gameObject.SetActive(false);
			item.transform.parent = null;
			GameObject.Destroy(item.gameObject);
		}
		m_KnobList.Clear();

		foreach (var item in m_ItemPackageList)
		{
			item.gameObject.SetActive(false);
			item.transform.parent = null;
			GameObject.Destroy(item.gameObject);
		}
		m_ItemPackageList.Clear();
	}

	void UpdateItemPackages()
	{
		StopRotator();

		ClearItemPackages();

		// Reset before the children are added, so the new panels lay out from the origin.
		m_WrapContent.transform.localPosition = new Vector3(0, 0, 0);
		m_WrapContent.SortBasedOnScrollMovement();

		for (int i = 0; i < m_Packages.Count; ++i)
		{
			var itemObj = GameObject.Instantiate(m_KnobPrefab);
			itemObj.SetActive(true);
			itemObj.transform.parent = m_KnobGrid.transform;
			itemObj.transform.localScale = Vector3.one;

			var knob = itemObj.GetComponent<UIToggle>();
			m_KnobList.Add(knob);
		}
		// One knob per package, so knob indices line up with m_Packages.
		m_KnobGrid.Reposition();

		for (int i = 0; i < m_Packages.Count; ++i)
		{
			var package = m_Packages[i];
			var itemObj = GameObject.Instantiate(m_PackagePrefab);
			itemObj.SetActive(true);
			itemObj.transform.parent = m_WrapContent.transform;
			itemObj.transform.localScale = Vector3.one;

			var itemPackage = itemObj.GetComponent<IAPStorePackagePanel>();
			itemPackage.SetData(package);

			m_ItemPackageList.Add(itemPackage);
		}

		m_Center.onCenter = this.OnCenter;
		m_PackageGrid.Reposition();
		m_PackageScrollView.ResetPosition();
	}

	void OnCenter(GameObject go)
	{
		var panel = go.GetComponent<IAPStorePackagePanel>();
		int index = m_ItemPackageList.IndexOf(panel);

		var package = m_Packages[index];
		m_PackageName.text = I2.Loc.ScriptLocalization.Get(package.group.name, true);

		m_KnobList[index].Set(true);
	}

	/// <summary>
	/// Returns the index of the first toggled knob, or -1 when none is on.
	/// </summary>
	int GetSelectedIndex()
	{
		for (int i = 0; i < m_KnobList.Count; i++)
		{
			if (m_KnobList[i].value)
			{
				return i;
			}
		}

		return -1;
	}
}
