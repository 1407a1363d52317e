/*
 * Builds the scrollable list of forge scrolls and keeps one entry selected, passing that scroll's
 * id to the detail panel. Init clears and refills the grid from the given scroll infos and
 * restores the remembered selection by internal id, or falls back to the first entry. It then
 * centers the list on that entry and sets the go-to button label. It subscribes to the bag's
 * inventory so that any item change or removal reruns Init with the same list and selection;
 * Dispose drops those subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;

public class EquipmentForgeContent : MonoBehaviour
{
	public GameObject      	template;
	public UIGrid          	grid;
	public UIScrollView    	scrollView;
	public EquipmentForgeInfo       info;
	public UILabel          gotoBtnLabel;

	/// <summary>
	/// Internal id of the selected scroll. Zero means none is remembered. It survives rebuilds so
	/// the same entry is picked again.
	/// </summary>
	public long currentSelectInfoID = 0;
	public EquipmentScrollComponent current;

	private List<EquipmentScrollComponent> contentList;
	private List<ConfigEquipmentScrollInfo> infos;

	private BagType _bagType;
	private UIGrid _grid;
	
	void Start()
	{}

	/// <summary>
	/// A nonzero targetSelectInfoID replaces the remembered id, but clear is applied afterwards and
	/// resets it to zero, so the first entry wins. Example: target 42 with an entry of id 42
	/// selects that entry; if no entry has id 42, the first entry is selected and its id is stored.
	/// </summary>
	public void Init(BagType bagType, List<ConfigEquipmentScrollInfo> infos, bool clear = false, long targetSelectInfoID = 0)
	{
		_bagType = bagType;
		
		this.infos = infos;

		if(targetSelectInfoID != 0)
		{
			currentSelectInfoID = targetSelectInfoID;
		}

		// Reset before rebuilding, because ClearGrid destroys the old components that current may
		// point to.
		current = null;

		if(clear)
		{
			currentSelectInfoID = 0;
		}
		
		ClearGrid();
		
		contentList = new List<EquipmentScrollComponent>();

		for(int i = 0; i < infos.Count; ++i)
		{
			GameObject obj = NGUITools.AddChild(grid.gameObject, template);
			obj.SetActive(true);
			
			EquipmentScrollComponent component = obj.GetComponent<EquipmentScrollComponent>();
			component.OnSelectedHandler = OnSelectedHandler;
			
			contentList.Add(component);
			
			component.FeedData(new EquipmentScrollComponetData(infos[i], _bagType));

			// If several entries share the id, each is marked selected and the last one becomes
			// current.
			if(component.scrollInfo.internalId == currentSelectInfoID)
			{
				current = component;
				current.Select = true;
			}			
		}
		
		if(contentList.Count > 0)
		{
			if(current == null)
			{
				current = contentList[0];
				current.Select = true;
				currentSelectInfoID = current.scrollInfo.internalId;
			}

			info.Init(_bagType, current.scrollInfo.internalId);
		}
		else
		{
			// With an empty list the panel gets id 0, which hides it.
			info.Init(_bagType, 0);
		}
		
		// The grid is laid out before the scroll view is reset and centered, because centering
		// reads the children's positions.
		grid.Reposition();
		scrollView.ResetPosition();
		
		if(current != null)
		{
			CenterOn(current.transform);
		}
		
		ConfigGotBtn();

		// Removing before adding keeps exactly one subscription, however often Init runs,
		// including the reruns from OnInventoryChanged.
		DBManager.inst.GetInventory(_bagType).onDataRemoved -= OnInventoryChanged;
		DBManager.inst.GetInventory(_bagType).onDataRemoved += OnInventoryChanged;
		DBManager.inst.GetInventory(_bagType).onDataChanged -= OnInventoryChanged;
		DBManager.inst.GetInventory(_bagType).onDataChanged += OnInventoryChanged;
	}

	/// <summary>
	/// Shows go-to-enhance when the selected scroll's equipment is already owned and go-to-forge
	/// otherwise, then flags the button's parent grid to reposition on its next update.
	/// </summary>
	private void ConfigGotBtn()
	{
		if (gotoBtnLabel == null || current == null)
			return;
		
		if(DBManager.inst.GetInventory(_bagType).HasMyEquipment(current.scrollInfo.equipmenID))
		{
			gotoBtnLabel.text = Utils.XLAT("forge_uppercase_go_to_enhance_button");
		}
		else
		{
			gotoBtnLabel.text = Utils.XLAT("forge_uppercase_go_to_forge_button");
		}

		if(gotoBtnLabel)
		{
			_grid = gotoBtnLabel.GetComponentInParent<UIGrid>();
		}
		if(_grid)
		{
			_grid.repositionNow = true;
		}
	}

	private void OnInventoryChanged(long uid, long itemId)
	{
		Init(_bagType, this.infos, false, this.currentSelectInfoID);
	}

	public void Dispose()
	{
		DBManager.inst.GetInventory(_bagType).onDataRemoved -= OnInventoryChanged;
		DBManager.inst.GetInventory(_bagType).onDataChanged -= OnInventoryChanged;
		this.info.Dispose();
	}

	/// <summary>
	/// Does nothing when nothing is selected or the already-selected entry is clicked. Otherwise it
	/// moves the highlight, stores the id and refreshes the detail panel and button.
	/// </summary>
	private void OnSelectedHandler(EquipmentScrollComponent selected)
	{
		if(current != null && current.scrollInfo.internalId != selected.scrollInfo.internalId)
		{
			currentSelectInfoID = selected.scrollInfo.internalId;
			
			current.Select = false;
			current = selected;
			current.Select = true;
			
			info.Init(_bagType, current.scrollInfo.internalId);

			ConfigGotBtn();
		}
	}

	private void ClearGrid()
	{
		UIUtils.CleanGrid(grid);
	}

	/// <summary>
	/// NGUI orders worldCorners as bottom-left, top-left, top-right and bottom-right, so this point
	/// is the middle of the panel's top edge.
	/// </summary>
	public void CenterOn(Transform target)
	{
		if(scrollView != null && scrollView.panel != null)
		{
			Vector3[] corners = scrollView.panel.worldCorners;
			Vector3 panelBottom = (corners[1] + corners[2]) * 0.5f;
			CenterOn(target, panelBottom);
		}
	}

	/// <summary>
	/// Skipped while the view still has momentum. The target and reference are turned into panel
	/// space, and axes the view cannot scroll are zeroed. Adding half a cell height puts the
	/// target's pivot that far below the reference; with cellHeight 100 it lands 50 units below.
	/// The panel moves by -offset while the clip offset moves by +offset, which shifts the content
	/// without moving the panel's visible window.
	/// </summary>
	private void CenterOn(Transform target, Vector3 panelBottom)
	{
		if (target != null && scrollView != null && scrollView.panel != null && scrollView.currentMomentum == Vector3.zero)
		{
			Transform panelTrans = scrollView.panel.cachedTransform;
			Vector3 worldPos = panelTrans.InverseTransformPoint(target.position);
			Vector3 offset = worldPos - panelTrans.InverseTransformPoint(panelBottom);
			
			if (!scrollView.canMoveHorizontally) offset.x = 0f;
			if (!scrollView.canMoveVertically) offset.y = 0f;
			
			offset.z = 0f;
			offset.y += grid.cellHeight / 2;
			
			panelTrans.localPosition = panelTrans.localPosition - offset;
			
			Vector4 clip = scrollView.panel.clipOffset;
			clip.x += offset.x;
			clip.y += offset.y;
			scrollView.panel.clipOffset = clip;
			// Snaps back at once if the shift scrolled past the content edges, for example when
			// centering on the last entries.
			scrollView.RestrictWithinBounds(true);
		}
	}
}
