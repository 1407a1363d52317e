/*
 * One selectable banner of a package list: shows the group's name and poster, and its toggle
 * marks the chosen one. Select turns the toggle on and hands the package to the selection
 * callback.
 */
using System;
using I2.Loc;
using UnityEngine;

public class IAPStorePackageBanner : MonoBehaviour
{
	public UILabel m_Name;
	public UITexture m_Poster;
	public UIToggle m_Toggle;

	private IAPStorePackage m_Package;
	private Action<IAPStorePackage> m_OnSelected;

	public IAPStorePackage Package
	{
		get { return m_Package; }
	}

	public void SetData(IAPStorePackage package, Action<IAPStorePackage> onSelected)
	{
		m_Package = package;
		m_OnSelected = onSelected;
		m_Name.text = ScriptLocalization.Get(package.group.name, true);
		BuilderFactory.Instance.HandyBuild(m_Poster, package.group.GraphPath, null);
	}

	public void Select()
	{
		m_Toggle.value = true;
		if (m_OnSelected != null)
			m_OnSelected(m_Package);
	}

	public void OnClicked()
	{
		Select();
	}
}
