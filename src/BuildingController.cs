using UnityEngine;

/// <summary>
/// A building standing in the city. Tapping one makes it the selected building, which the
/// building dialogs read through the static fields.
/// </summary>
public class BuildingController : MonoBehaviour
{
	/// <summary>The building last tapped in the city, with its data row.</summary>
	public static BuildingController mSelectedBuildingController;
	public static CityManager.BuildingItem mSelectedBuildingItem;

	public CityManager.BuildingItem mBuildingItem;

	/// <summary>Raised when the player taps this building.</summary>
	public event System.Action onBuildingSelected;

	public long mBuildingID
	{
		get { return mBuildingItem.mID; }
	}

	/// <summary>The plot the building stands on; null for a building with a fixed place.</summary>
	private CityPlotController Plot
	{
		get { return mBuildingItem == null ? null : CityPlotController.Get(mBuildingItem.mSlotid); }
	}

	/// <summary>Only buildings standing on a plot can be moved to another plot.</summary>
	public bool CanMove
	{
		get { return Plot != null; }
	}

	/// <summary>The part of the city (rural or urban) of the building's plot.</summary>
	public CityPlotController.PLOT_TYPE mZone
	{
		get
		{
			CityPlotController plot = Plot;
			return plot != null ? plot.PlotType : CityPlotController.PLOT_TYPE.PLOT_URBAN;
		}
	}

	/// <summary>Puts the building on the plot of the slot; that plot hides under it.</summary>
	public void SetMapLocation(long slotId)
	{
		mBuildingItem.mSlotid = slotId;
		CityPlotController plot = CityPlotController.Get(slotId);
		if (plot != null)
		{
			transform.position = plot.transform.position;
			CityPlotController.SetVisible(slotId, false);
		}
	}

	/// <summary>
	/// Asks the server to move this building to the other building's plot (the server swaps the
	/// two); on success each building takes the other's plot.
	/// </summary>
	public void SwapBuilding(BuildingController other)
	{
		long mySlot = mBuildingItem.mSlotid;
		long otherSlot = other.mBuildingItem.mSlotid;
		System.Collections.Hashtable param = Utils.Hash("building_id", mBuildingID, "slot_id", otherSlot);
		MessageHub.inst.GetPortByAction("City:moveObject").SendRequest(param, delegate(bool ret, object data)
		{
			if (ret)
			{
				SetMapLocation(otherSlot);
				other.SetMapLocation(mySlot);
			}
		}, true);
	}

	/// <summary>Makes this the selected building; bound to the building's click.</summary>
	public virtual void OnClick()
	{
		mSelectedBuildingController = this;
		mSelectedBuildingItem = mBuildingItem;
		if (onBuildingSelected != null)
		{
			onBuildingSelected();
		}
	}
}
