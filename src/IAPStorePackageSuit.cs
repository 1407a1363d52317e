/*
 * Lists bundles as selectable banners in a scrolling grid and shows the chosen one in a shared
 * IAPStorePackageRenderer. Each banner receives OnItemSelected, which passes the package and this
 * object's purchase callbacks on to that renderer. FocusPackage selects a banner by group id and
 * scrolls it to the center of the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPStorePackageSuit : IAPStoreRenderer
{
	public IAPStorePackageRenderer m_PackageRenderer;
	public UIScrollView m_ScrollView;
	public UIGrid m_Grid;
	public GameObject m_ItemPrefab;

	public Action OnPurchaseBegin;
	public Action<long> OnPurchaseEnd;

	List<IAPStorePackageBanner> m_ItemList = new List<IAPStorePackageBanner>(); 
	
	/// <summary>
	/// Needs a non-empty list, because the first banner is selected unconditionally. Repeated calls
	/// append banners instead of replacing them.
	/// </summary>
	public void SetData(List<IAPStorePackage> packages)
	{
		for (int i = 0; i < packages.Count; ++i)
		{
			var package = packages[i]; 
			GameObject itemObj = GameObject.Instantiate(m_ItemPrefab);
			itemObj.SetActive(true);
			itemObj.transform.parent = m_Grid.transform;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.transform.localScale = Vector3.one;

			IAPStorePackageBanner banner = itemObj.GetComponent<IAPStorePackageBanner>();
			banner.SetData(package, OnItemSelected);

			m_ItemList.Add(banner);
		}

		m_ItemList[0].Select();
		m_Grid.Reposition();
		m_ScrollView.ResetPosition();
	}

	public override void UpdateUI()
	{
		m_PackageRenderer.UpdateUI();
	}

	public void FocusPackage(long groudId)
	{
		var packageItem = FindPackageItem(groudId);
		if (packageItem)
		{
			packageItem.Select();
			FocusChild(packageItem.transform);
		}
	}

	void OnItemSelected(IAPStorePackage package)
	{
		m_PackageRenderer.SetData(package, OnPurchaseBegin, OnPurchaseEnd);
	}

	/// <summary>
	/// Returns null when no banner's group internalId matches, and FocusPackage then does nothing.
	/// </summary>
	IAPStorePackageBanner FindPackageItem(long groupId)
	{
		for (int i = 0; i < m_ItemList.Count; ++i)
		{
			var pkg = m_ItemList[i];
			if (pkg != null)
			{
				var package = pkg.Package;
				if (groupId == package.group.internalId)
				{
					return pkg;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Moves the panel by the child's offset from the clip center and shifts the clip offset the
	/// other way, so the clipped window stays put while the content slides. It then constrains to
	/// the content bounds so the view never scrolls past either end. Example: a child 300 units
	/// right of center moves the panel 300 left and the clip offset 300 right.
	/// </summary>
	void FocusChild(Transform t)
	{
		Vector3[] corners = m_ScrollView.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

		Vector3 pickWorldPosition = t.position;

		var pickOffset = m_ScrollView.panel.transform.InverseTransformPoint(pickWorldPosition);
		var panelCenterOffset = m_ScrollView.panel.transform.InverseTransformPoint(panelCenter);
		var dragOffset = pickOffset - panelCenterOffset;

		m_ScrollView.panel.transform.localPosition = m_ScrollView.panel.transform.localPosition - dragOffset;
		Vector4 newOffset = m_ScrollView.panel.clipOffset;
		newOffset.x += dragOffset.x;
		newOffset.y += dragOffset.y;
		m_ScrollView.panel.clipOffset = newOffset;

		Bounds b = m_ScrollView.bounds;
		Vector3 constrain = m_ScrollView.panel.CalculateConstrainOffset(b.min, b.max);
		m_ScrollView.MoveRelative(constrain);
	}
}
