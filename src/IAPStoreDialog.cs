using System.Collections.Generic;
using UI;

/// <summary>
/// The gold store. Opened with a package group id, it shows that group's package first. The
/// rotator turns through the recommended packages; the suit lists every package the player can
/// buy as banners, the chosen one shown with its buy button, which buys through
/// IAPStorePackagePayload. The lists follow the payload's package changes while the store shows.
/// </summary>
public class IAPStoreDialog : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public string groupId;
	}

	public IAPStoreRotator m_Rotator;
	public IAPStorePackageSuit m_PackageSuit;

	/// <summary>The package group to show first; empty for the store's own order.</summary>
	public string FocusGroupId { get; private set; }

	/// <summary>Whether the suit holds its banners (it adds them once; later changes refresh it).</summary>
	private bool _suitFilled;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		FocusGroupId = param != null && param.groupId != null ? param.groupId : string.Empty;
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		m_PackageSuit.OnPurchaseEnd = OnPurchaseEnd;
		IAPStorePackagePayload.Instance.OnPackageDataChanged += UpdatePackages;
		UpdatePackages();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		IAPStorePackagePayload.Instance.OnPackageDataChanged -= UpdatePackages;
	}

	void UpdatePackages()
	{
		m_Rotator.SetPackageList(IAPStorePackagePayload.Instance.GetRecommondedPackages());
		List<IAPStorePackage> packages = IAPStorePackagePayload.Instance.GetAvailablePackages();
		if (packages.Count == 0)
			return;
		if (_suitFilled)
		{
			m_PackageSuit.UpdateUI();
		}
		else
		{
			m_PackageSuit.SetData(packages);
			_suitFilled = true;
		}
		IAPStorePackage focus = packages.Find(p => p.group_id == FocusGroupId);
		if (focus != null)
			m_PackageSuit.FocusPackage(focus.group.internalId);
	}

	/// <summary>A purchase that ended (paid or not) leaves the chosen package's count to show again.</summary>
	void OnPurchaseEnd(long groupId)
	{
		m_PackageSuit.UpdateUI();
	}
}
