/*
 * Runs a queue of tutorial steps through one shared TutorialDialog. Startup either begins at once
 * or, when a dialog, popup or system blocker is open, waits for UI events reporting that all of
 * them have closed. StartTutorial creates the dialog, caches the city camera zoom settings and
 * every camera's event mask, then routes input to the tutorial layer. Each finished step calls
 * NextStep, which drops the head of DataQueue and opens the next. An empty queue leads to
 * Terminate, which restores the cached settings and destroys the dialog. Pause and Resume hide the
 * dialog and hand input back without ending the run.
 */
using UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public enum ABTestType
	{
		Basic,
		Second
	}

	/// <summary>
	/// One key and value pair in the analytics payload; the step entry keeps the default key.
	/// </summary>
	private class BITutorialStep
	{
		public string key = "tutorial_step";

		public string value;
	}

	private class BIFormat
	{
		public TutorialManager.BITutorialStep d_c1;

		public TutorialManager.BITutorialStep d_c2;

		public TutorialManager.BITutorialStep d_c3;
	}

	private static TutorialManager _instance;

	/// <summary>
	/// Defaults to Second; in Basic, TutorialDialog ignores clicks on its click group.
	/// </summary>
	private TutorialManager.ABTestType resolution = TutorialManager.ABTestType.Second;

	private TutorialManager.ABTestType earlyGoalType;

	private long joinAllianceStrongholdLevel;

	private long enterWonderStrongholdLevel;

	private long lastJoinAllianceLevel;

	private long lastEnterWonderLevel;

	/// <summary>
	/// The head of the list is the step currently shown, and NextStep removes it.
	/// </summary>
	private List<TutorialData> dataQueue;

	/// <summary>
	/// The single dialog instance, created on start and destroyed on Terminate.
	/// </summary>
	private GameObject dialog;

	private bool isRunning;

	private bool isPause;

	/// <summary>
	/// Event masks saved before the tutorial takes over input, restored on Pause and Terminate.
	/// </summary>
	private LayerMask cacheCityCamera = 0;

	private LayerMask cacheTileCamera = 0;

	private LayerMask cacheUI2DCamera = 0;

	private LayerMask cacheUIOverlay2DCamera = 0;

	private float _zoomFactorCache;

	private float _zoomSpeedCache;

	private UICamera ccamera;

	private UICamera tcamera;

	private UICamera u2camera;

	private UICamera u2Overlaycamera;

	public Action onTutotialFinished;

	public static TutorialManager Instance
	{
		get
		{
			// Finds the scene's manager whenever the cached reference is missing and throws if
			// there is none; each such lookup also replaces DataQueue with an empty list.
			if (null == TutorialManager._instance)
			{
				TutorialManager._instance = (UnityEngine.Object.FindObjectOfType(typeof(TutorialManager)) as TutorialManager);
				if (null == TutorialManager._instance)
				{
					throw new ArgumentException("TutorialManager hasn't been created yet.");
				}
				TutorialManager._instance.DataQueue = new List<TutorialData>();
			}
			return TutorialManager._instance;
		}
	}

	public TutorialManager.ABTestType Resolution
	{
		get
		{
			return this.resolution;
		}
		set
		{
			this.resolution = value;
		}
	}

	public TutorialManager.ABTestType EarlyGoalType
	{
		get
		{
			return this.earlyGoalType;
		}
		set
		{
			this.earlyGoalType = value;
		}
	}

	public long JoinAllianceStrongholdLevel
	{
		get
		{
			return this.joinAllianceStrongholdLevel;
		}
		set
		{
			this.joinAllianceStrongholdLevel = value;
		}
	}

	public long EnterWonderStrongholdLevel
	{
		get
		{
			return this.enterWonderStrongholdLevel;
		}
		set
		{
			this.enterWonderStrongholdLevel = value;
		}
	}

	public long LastJoinAllianceLevel
	{
		get
		{
			return this.lastJoinAllianceLevel;
		}
		set
		{
			this.lastJoinAllianceLevel = value;
		}
	}

	public long LastEnterWonderLevel
	{
		get
		{
			return this.lastEnterWonderLevel;
		}
		set
		{
			this.lastEnterWonderLevel = value;
		}
	}

	public List<TutorialData> DataQueue
	{
		get
		{
			return this.dataQueue;
		}
		set
		{
			this.dataQueue = value;
		}
	}

	public TutorialDialog TutorialDialogObj
	{
		get
		{
			if (null != this.dialog)
			{
				return this.dialog.GetComponent<TutorialDialog>();
			}
			return null;
		}
	}

	public bool IsRunning
	{
		get
		{
			return this.isRunning;
		}
	}

	public bool IsPause
	{
		get
		{
			return this.isPause;
		}
	}

	public void Startup()
	{
        // DataQueue must hold at least one step, since index 0 is read without a check. Except for
        // the hero summon step, any open dialog, popup or system blocker defers the start to the
        // UI events below.
        if (DataQueue[0].name != "Tutorial_hero_summon.1")
        {
            if (UI.UIManager.inst.dialogStackCount != 0 || UI.UIManager.inst.popupStackCount != 0 || UI.UIManager.inst.HasSystemBlocker)
            {
                UI.UIManager.inst.onPublicHudStateChange += new Action<bool>(this.OnPublicHudShow);
                UI.UIManager.inst.onAllPopupClosed += new Action<bool>(this.OnPublicHudShow);
                UI.UIManager.inst.onAllSystemBlockerClosed += new Action<bool>(this.OnPublicHudShow);
                return;
            }
        }
		this.StartTutorial();
	}

	private void OnPublicHudShow(bool show)
	{
		// Shared handler for all three UI events. It rechecks every condition, so the tutorial
		// starts only once the last blocker closes, and the isRunning check in StartTutorial stops
		// repeats.
		if (UI.UIManager.inst.dialogStackCount == 0 && UI.UIManager.inst.popupStackCount == 0 && !UI.UIManager.inst.HasSystemBlocker)
		{
			this.StartTutorial();
		}
	}

	private void StartTutorial()
	{
		if (this.DataQueue.Count == 0 || this.isRunning)
		{
			return;
		}
		this.CreateDialogInstance();
		TutorialDialog component = this.dialog.GetComponent<TutorialDialog>();
		// The dialog is created before use, and NextStep is hooked into its onFinished.
		component.onFinished = (Action)Delegate.Combine(component.onFinished, new Action(this.NextStep));
		this.isRunning = true;
		CityCamera cityCamera = UIManager.inst.cityCamera;
		// Zoom settings are cached because steps change the smoothing factor; Terminate puts them
		// back.
		this._zoomFactorCache = cityCamera.zoomSmoothFactor;
		this._zoomSpeedCache = cityCamera.zoomSpeed;
		// This must come before ActiveTutorialLayer, which uses the camera references filled in
		// here.
		this.CacheOldCameraLayerMask();
		this.ActiveTutorialLayer(true);
		this.BeginTutorial();
	}

	private void CreateDialogInstance()
	{
		if (null == this.dialog)
		{
			UnityEngine.Object original = AssetManager.Instance.HandyLoad("Prefab/UI/Dialogs/Tutorial/Tutorial", null);
			this.dialog = (UnityEngine.Object.Instantiate(original) as GameObject);
			this.dialog.transform.parent = UIManager.inst.ui2DOverlayCamera.transform;
			this.dialog.transform.localScale = Vector3.one;
		}
	}

	public void Terminate()
	{
		// Ending a second time does nothing, because a stopped manager returns at once.
		if (!this.isRunning)
		{
			return;
		}
		this.isRunning = false;
		this.isPause = false;
		CityCamera cityCamera = UIManager.inst.cityCamera;
		cityCamera.zoomSmoothFactor = this._zoomFactorCache;
		cityCamera.zoomSpeed = this._zoomSpeedCache;
		TutorialDialog component = this.dialog.GetComponent<TutorialDialog>();
		component.onFinished = (Action)Delegate.Remove(component.onFinished, new Action(this.NextStep));
		UI.UIManager.inst.onPublicHudStateChange -= new Action<bool>(this.OnPublicHudShow);
		UI.UIManager.inst.onAllPopupClosed -= new Action<bool>(this.OnPublicHudShow);
		UI.UIManager.inst.onAllSystemBlockerClosed -= new Action<bool>(this.OnPublicHudShow);
		this.DestoryDialogInstance();
		this.ResetCameraLayer();
		NewTutorial.Instance.Dispose();
		if (this.onTutotialFinished != null)
		{
			this.onTutotialFinished();
		}
	}

	public void Pause()
	{
		// Pausing hides the dialog and hands input back to the game cameras; Resume reverses both.
		if (!this.isPause && this.isRunning)
		{
			this.dialog.SetActive(false);
			this.ActiveTutorialLayer(false);
			this.isPause = true;
		}
	}

	public void Resume()
	{
		if (this.isPause)
		{
			this.dialog.SetActive(true);
			this.ActiveTutorialLayer(true);
			this.isPause = false;
		}
	}

	private void DestoryDialogInstance()
	{
		// The dialog is deactivated and unparented first, because Destroy takes effect only at the
		// end of the frame.
		this.dialog.gameObject.SetActive(false);
		this.dialog.transform.parent = null;
		UnityEngine.Object.Destroy(this.dialog);
		this.dialog = null;
	}

	private void BeginTutorial()
	{
		if (this.DataQueue.Count > 0)
		{
			// Analytics are sent only outside the editor, as a JSON payload with the action, the
			// step's npcindex and name, and the opening cinematic setting.
			if (!Application.isEditor)
			{
				TutorialManager.BITutorialStep value = new TutorialManager.BITutorialStep
				{
					key = "action",
					value = "step"
				};
				TutorialManager.BITutorialStep value2 = new TutorialManager.BITutorialStep
				{
					value = this.DataQueue[0].npcindex + " " + this.DataQueue[0].name
				};
				TutorialManager.BITutorialStep value3 = new TutorialManager.BITutorialStep
				{
					key = "opening",
					value = OpeningCinematicManager.Instance.Resolution.ToString()
				};
				TutorialManager.BIFormat value4 = new TutorialManager.BIFormat
				{
					d_c1 = value,
					d_c2 = value2,
					d_c3 = value3
				};
				string jsonString = JsonWriter.Serialize(value4);
				Ixnelix.IxnelixBi.Instance.TraceEvent("tutorial", jsonString);
				if ("Tutorial_military_tent.1" == this.DataQueue[0].name)
				{
					// The military tent step also reports completion through TraceEventToFirebase
					// and TraceEventToFB.
					TrackEvent.Instance.TraceEventToFirebase("completed_tutorial", new string[0]);
					TrackEvent.Instance.TraceEventToFB("Completed Tutorial", new string[0]);
				}
			}
			// Hints left from an earlier step are removed before the next opens; Open assigns
			// Data, which starts the step.
			LinkerHub.Instance.DisposeHintAnyway();
			TutorialDialog component = this.dialog.GetComponent<TutorialDialog>();
			component.Open(new TutorialDialog.Parameter
			{
				td = this.DataQueue[0]
			});
		}
		else
		{
			this.Terminate();
		}
	}

	public void NextStep()
	{
		// Called through the dialog's onFinished; removing the finished step leaves the next one
		// at index 0.
		this.DataQueue.RemoveAt(0);
		this.BeginTutorial();
	}

	private void CacheOldCameraLayerMask()
	{
		this.ccamera = UIManager.inst.cityCamera.GetComponent<UICamera>();
		this.cacheCityCamera = this.ccamera.eventReceiverMask;
		this.tcamera = UIManager.inst.tileCamera.GetComponent<UICamera>();
		this.cacheTileCamera = this.tcamera.eventReceiverMask;
		this.u2camera = UIManager.inst.ui2DCamera.GetComponent<UICamera>();
		this.cacheUI2DCamera = this.u2camera.eventReceiverMask;
		this.u2Overlaycamera = UIManager.inst.ui2DOverlayCamera.GetComponent<UICamera>();
		this.cacheUIOverlay2DCamera = this.u2Overlaycamera.eventReceiverMask;
	}

	public void ActiveTutorialLayer(bool b)
	{
		if (b)
		{
			// When on, the UI, city and tile cameras get an empty mask and receive no events, and
			// the overlay camera also listens on the tutorial layer. The & 31 keeps the shift
			// within 0 to 31, so layer 8 adds bit 256.
			this.u2camera.eventReceiverMask = 0;
			this.ccamera.eventReceiverMask = 0;
			this.tcamera.eventReceiverMask = 0;
			UICamera overlayCamera = this.u2Overlaycamera;
			overlayCamera.eventReceiverMask |= 1 << (GameEngine.Instance.TutorialLayer & 31);
		}
		else
		{
			// When off, the cached masks come back, except that the tile camera also gets the Tile
			// and PVP UI layers; the overlay's tutorial bit goes away with its cached mask.
			this.u2camera.eventReceiverMask = this.cacheUI2DCamera;
			this.ccamera.eventReceiverMask = this.cacheCityCamera;
			this.tcamera.eventReceiverMask = (this.cacheTileCamera | 1 << GameEngine.Instance.TileLayer | 1 << GameEngine.Instance.PVPUILayer);
			this.u2Overlaycamera.eventReceiverMask = this.cacheUIOverlay2DCamera;
		}
	}

	public void ResetCameraLayer()
	{
		// Unlike ActiveTutorialLayer(false), this restores the tile camera mask exactly as cached.
		this.u2camera.eventReceiverMask = this.cacheUI2DCamera;
		this.ccamera.eventReceiverMask = this.cacheCityCamera;
		this.tcamera.eventReceiverMask = this.cacheTileCamera;
		this.u2Overlaycamera.eventReceiverMask = this.cacheUIOverlay2DCamera;
	}

	public bool CheckTutorialIsFinish()
	{
		// The skip flag counts as finished; otherwise only a beginner record equal to finished
		// does.
		if (NewTutorial.skipTutorial)
		{
			return true;
		}
		string recordPoint = string.Empty;
		recordPoint = NewTutorial.Instance.GetRecordPoint("beginner");
		return "finished" == recordPoint;
	}

	public void SendRecordEarlyGoalRequest(string type, Action<bool, object> callback = null)
	{
		Hashtable hashtable = new Hashtable();
		hashtable["type"] = type;
		MessageHub.inst.GetPortByAction("Player:recordEarlyGoalTutorial").SendRequest(hashtable, delegate(bool ret, object data)
		{
			// The callback runs only on success, and a failed request calls nothing.
			if (ret && callback != null)
			{
				callback(ret, data);
			}
		}, false);
	}
}
