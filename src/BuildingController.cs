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

	/// <summary>Makes this the selected building; bound to the building's click.</summary>
	public void OnClick()
	{
		mSelectedBuildingController = this;
		mSelectedBuildingItem = mBuildingItem;
		if (onBuildingSelected != null)
		{
			onBuildingSelected();
		}
	}
}
