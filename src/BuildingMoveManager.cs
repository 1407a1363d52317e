/*
 * Runs a two-step building move mode on the city view. Init loads the circle prefab.
 * ShowMovableCircle limits city camera clicks to the move layer and puts a circle on every movable
 * building. The first click keeps only circles in the clicked building's zone and adds circles on
 * that zone's plots. The second click asks for gold, then either swaps two buildings or sends a
 * move request to a plot. ExitBuildingMove restores the camera mask and destroys all circles. The
 * flow state is shared across these calls through ms, isMoving, selectedBuilding and mcs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingMoveManager : MonoBehaviour
{
	private enum MoveState
	{
		None,
		WaitSelect,
		WaitExchange
	}

	private const string movablecirclepath = "Prefab/City/movablecircle";

	private static BuildingMoveManager _instance = null;

	private UICamera ccamera;

	private bool isMoving;

	private MoveState ms;

	private BuildingController selectedBuilding = null;

	private GameObject movablecircle;

	private List<MovableCircle> mcs = new List<MovableCircle>();

	/// <summary>
	/// Holds the city camera's original event mask so ExitBuildingMove can restore it.
	/// </summary>
	private LayerMask cacheCityCamera = (LayerMask)0;

	/// <summary>
	/// Creates a GameObject carrying this component the first time it is accessed, then keeps
	/// returning that same instance.
	/// </summary>
	public static BuildingMoveManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject managerObject = new GameObject();
				_instance = managerObject.AddComponent<BuildingMoveManager>();
				managerObject.name = "BuildingMoveManager";
			}
			return _instance;
		}
	}

	public void ShowMovableCircle()
	{
		// The isMoving guard stops a second call from caching the move-only mask in place of the
		// original one.
		if (!isMoving)
		{
			isMoving = true;
			ccamera = UI.UIManager.inst.cityCamera.GetComponent<UICamera>();
			cacheCityCamera = ccamera.eventReceiverMask;
			// Only the move layer receives clicks while moving. For example, layer 9 gives a mask
			// of 512.
			ccamera.eventReceiverMask = 1 << GameEngine.Instance.BuildingMoveLayer;
			mcs.Clear();
			foreach (GameObject gobBuilding in CitadelSystem.inst.GobBuildings)
			{
				BuildingController buildingController = gobBuilding.GetComponent<BuildingController>();
				if (null != buildingController && buildingController.CanMove)
				{
					GameObject circleSlot = Utils.FindChild(buildingController.gameObject, "movablecircle");
					// Spawning is asynchronous, so circles join mcs only when each spawn
					// completes. The movablecircle template must already be loaded by Init.
					PrefabManagerEx.Instance.SpawnAsync(movablecircle, circleSlot.transform, delegate(GameObject obj, object data)
					{
						if (!isMoving)
						{
							PrefabManagerEx.Instance.Destroy(obj);
							return;
						}
						MovableCircle circle = obj.GetComponent<MovableCircle>();
						circle.SetState(MovableCircle.CircleState.Candidate);
						circle.onCircleClicked += OnMovableSelected;
						mcs.Add(circle);
					});
				}
			}
			UI.UIManager.inst.publicHUD.ShowBuildingMovePanel(1);
			ms = MoveState.WaitSelect;
		}
	}

	public void OnMovableSelected(GameObject clickedgo)
	{
		if (ms == MoveState.WaitSelect)
		{
			UI.UIManager.inst.publicHUD.ShowBuildingMovePanel(2);
			ms = MoveState.WaitExchange;
			BuildingController clickedBuilding = clickedgo.GetComponent<BuildingController>();
			List<MovableCircle> circlesToRemove = new List<MovableCircle>();
			// Circles in other zones are removed, so a building can only be exchanged or placed
			// within its own rural or urban zone.
			foreach (MovableCircle mc in mcs)
			{
				BuildingController circleBuilding = mc.GetComponentInParent<BuildingController>();
				if (circleBuilding.mZone != clickedBuilding.mZone)
				{
					circlesToRemove.Add(mc);
				}
			}
			// Removal happens in a second pass because mcs cannot be changed while it is being
			// enumerated.
			foreach (MovableCircle item in circlesToRemove)
			{
				PrefabManagerEx.Instance.Destroy(item.gameObject);
				mcs.Remove(item);
			}
			circlesToRemove.Clear();
			GameObject zoneRoot = null;
			if (clickedBuilding.mZone == CityPlotController.PLOT_TYPE.PLOT_RURAL)
			{
				zoneRoot = Utils.FindChild(CitadelSystem.inst.MapRoot, "Rural");
			}
			else
			{
				zoneRoot = Utils.FindChild(CitadelSystem.inst.MapRoot, "Urban");
			}
			CityPlotController[] plots = zoneRoot.GetComponentsInChildren<CityPlotController>();
			foreach (CityPlotController cityPlotController in plots)
			{
				GameObject circleSlot = Utils.FindChild(cityPlotController.gameObject, "movablecircle");
				if (!(null == circleSlot))
				{
					PrefabManagerEx.Instance.SpawnAsync(movablecircle, circleSlot.transform, delegate(GameObject obj, object data)
					{
						if (!isMoving)
						{
							PrefabManagerEx.Instance.Destroy(obj);
							return;
						}
						// Dividing by the parent's scale cancels it, so the circle keeps its
						// prefab size. For example, a plot scaled by 2 gives the circle a scale of
						// 0.5.
						Vector3 localScale = new Vector3(1f / obj.transform.parent.localScale.x, 1f / obj.transform.parent.localScale.y, 1f / obj.transform.parent.localScale.z);
						obj.transform.localScale = localScale;
						MovableCircle circle = obj.GetComponent<MovableCircle>();
						circle.SetState(MovableCircle.CircleState.Candidate);
						circle.onCircleClicked += OnMovableSelected;
						mcs.Add(circle);
					});
				}
			}
			selectedBuilding = clickedBuilding;
			selectedBuilding.GetComponentInChildren<MovableCircle>().SetState(MovableCircle.CircleState.Selected);
		}
		else
		{
			if (ms != MoveState.WaitExchange)
			{
				return;
			}
			string description = I2.Loc.ScriptLocalization.Get("move_building_confirm_description");
			int cost = ConfigManager.inst.DB_GameConfig.GetData("building_move").ValueInt;
			// On the second click, a BuildingController means the target is another building and
			// the two are swapped. Anything else is treated as a plot with a CityPlotController.
			BuildingController clickedbc = clickedgo.GetComponent<BuildingController>();
			if (null != clickedbc)
			{
				// Clicking the already selected building does nothing and leaves the mode in
				// WaitExchange.
				if (!(clickedbc == selectedBuilding))
				{
					UI.UIManager.inst.OpenPopup("GoldConsumePopup", new GoldConsumePopup.Parameter
					{
						confirmButtonClickEvent = delegate
						{
							selectedBuilding.SwapBuilding(clickedbc);
							ExitBuildingMove();
						},
						description = description,
						goldNum = cost
					});
				}
				return;
			}
			UI.UIManager.inst.OpenPopup("GoldConsumePopup", new GoldConsumePopup.Parameter
			{
				confirmButtonClickEvent = delegate
				{
					CityPlotController clickedcpc = clickedgo.GetComponent<CityPlotController>();
					// The old slot is read before the request because SetMapLocation changes it.
					// The response callback then shows the old plot again.
					long oldslotid = selectedBuilding.mBuildingItem.mSlotid;
					BuildingController movedBuilding = selectedBuilding;
					Hashtable postData = Utils.Hash("building_id", selectedBuilding.mBuildingID, "slot_id", clickedcpc.SlotId);
					MessageHub.inst.GetPortByAction("City:moveObject").SendRequest(postData, delegate
					{
						CityPlotController.SetVisible(oldslotid, true);
						movedBuilding.SetMapLocation(clickedcpc.SlotId);
						VfxManager.Instance.CreateAndPlay("Prefab/VFX/fx_jianzhushengji_small", movedBuilding.transform);
					});
					// Runs right after the request is sent, without waiting for the server reply.
					ExitBuildingMove();
				},
				description = description,
				goldNum = cost
			});
		}
	}

	public void ExitBuildingMove()
	{
		if (isMoving)
		{
			isMoving = false;
			// ms is not reset here. It is set again by ShowMovableCircle the next time move mode
			// starts.
			ccamera.eventReceiverMask = cacheCityCamera;
			foreach (MovableCircle mc in mcs)
			{
				PrefabManagerEx.Instance.Destroy(mc.gameObject);
			}
			mcs.Clear();
			UI.UIManager.inst.publicHUD.HideBuildingMovePanel();
		}
	}

	public void ShowTargetCircle()
	{
	}

	public void Selected()
	{
	}

	public void Init()
	{
		if (null == movablecircle)
		{
			movablecircle = (AssetManager.Instance.Load("Prefab/City/movablecircle") as GameObject);
		}
	}

	/// <summary>
	/// Once this unloads the prefab, Init must run again before the next ShowMovableCircle.
	/// </summary>
	public void Dispose()
	{
		AssetManager.Instance.UnLoadAsset("Prefab/City/movablecircle");
		movablecircle = null;
	}
}
