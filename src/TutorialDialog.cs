/*
 * Shows one tutorial step, either as an NPC speech panel or as a pulsing highlight over a target
 * the player must click. Setting Data through Open starts the step. NPC steps go straight to
 * BeginAnimations, while other steps clear the target and wait for the once-a-second OnUpdate to
 * find the object named by Data.parent. Two named steps instead search the PVP map with
 * coroutines. BeginAnimations moves a camera when needed and then calls Init to lay out the
 * visible group. A click is forwarded by raycast to whatever lies beneath, after which Close
 * records pipeline progress and calls onFinished.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using UI;
using UnityEngine;

public class TutorialDialog : MonoBehaviour, ITutorial
{
	/// <summary>
	/// Argument for Open; its step definition is assigned to Data.
	/// </summary>
	public class Parameter
	{
		public TutorialData td;
	}

	/// <summary>
	/// Values line up with TutorialData.mode, 0 for NPC and 1 for CLICK, because Init casts the
	/// integer straight to this enum.
	/// </summary>
	public enum Mode
	{
		NPC,
		CLICK
	}

	private const string path = "Prefab/UI/Dialogs/Tutorial/";

	private const string targetPath = "CityMap/MapRoot/buildings/activity";

	private const string earlyJoinAlliancePath = "UIManager/UI Root/UI2DCamera/PublicHUD(Clone)/PART_COMMON/BottomButtonBar/Grid/AllianceBtn";

	private const string npcImagePath = "Texture/STATIC_TEXTURE/tutorial_npc";

	private const int wonderXPos = 640;

	private const int wonderYPos = 1280;

	public UIWidget clickTriger;

	public GameObject arrow;

	public UI2DSprite mask;

	public GameObject npcGroup;

	public GameObject clickGroup;

	public UITexture npcImage;

	/// <summary>
	/// Extra pixels added to both mask dimensions at the peak of the pulse. With maskSize 200x100
	/// and the defaults, the mask swings between 200x100 and 230x130, taking scaletime 0.5 s in
	/// each direction.
	/// </summary>
	public int scalesize = 30;

	public float scaletime = 0.5f;

	private Vector3 cacheHeadPos = Vector3.zero;

	private Vector3 cacheBottomPos = Vector3.zero;

	/// <summary>
	/// Duration in seconds of the NPC alpha fade from 1 to 0 in CloseDialogAnim.
	/// </summary>
	public float npcmovetime = 1f;

	private TutorialDialog.Mode curMode;

	private Transform _curTarget;

	/// <summary>
	/// Null exactly when CurTarget is null. OnUpdate polls for a target only while this is null,
	/// and Update tracks the target only while it is not.
	/// </summary>
	private string _curTargetName;

	/// <summary>
	/// Counts consecutive one-second ticks in which the target was missing or hidden.
	/// </summary>
	private int timer;

	private TutorialData _data;

	public Transform CurTarget
	{
		get
		{
			return this._curTarget;
		}
		set
		{
			this._curTarget = value;
			this._curTargetName = ((!(null == this._curTarget)) ? this._curTarget.name : null);
		}
	}

	private void Awake()
	{
		Oscillator.Instance.secondEvent = (Action<int>)Delegate.Combine(Oscillator.Instance.secondEvent, new Action<int>(this.OnUpdate));
		// Starting with the dialog's own transform keeps the name non-null, so polling stays off
		// until a non-NPC Data assignment clears it.
		this.CurTarget = base.transform;
	}

	private void OnDestroy()
	{
		// Unsubscribing and the follow-up hints run only while the Oscillator is still available.
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent = (Action<int>)Delegate.Remove(Oscillator.Instance.secondEvent, new Action<int>(this.OnUpdate));
			// Step names take the form prefix.number; a name with no dot, or with more than one,
			// gets no follow-up.
			string[] nameParts = this.Data.name.Split(new char[]
			{
				'.'
			});
			if (nameParts.Length != 2)
			{
				return;
			}
			if (nameParts[0] == "Tutorial_activity_center")
			{
				this.ShowDragonSoulHint();
			}
			if (nameParts[0] == "Tutorial_merlin_tower")
			{
				this.ShowMerlinTowerHint(this.Data.parent);
			}
			if (nameParts[0] == "testb_early_tutorial_join_alliance")
			{
				this.ShowJoinAllianceGuide();
			}
			if (nameParts[0] == "Tutorial_dragon_skill" && TutorialManager.Instance.EarlyGoalType == TutorialManager.ABTestType.Second)
			{
				UIManager.inst.OpenPopup("DragonKnight/DragonKnightGuidePopup", null);
			}
		}
	}

	private void Init(float time)
	{
		// Blocks the full-screen background collider while a step is shown; Close enables it
		// again.
		base.transform.FindChild("bg").GetComponent<BoxCollider>().enabled = false;
		this.curMode = (TutorialDialog.Mode)this.Data.mode;
		if (this.curMode == TutorialDialog.Mode.NPC)
		{
			this.npcGroup.SetActive(true);
			this.clickGroup.SetActive(false);
			// A non-empty npcImage selects a suffixed texture, so "a" loads tutorial_npc_a;
			// otherwise the base tutorial_npc texture is used.
			if (!string.IsNullOrEmpty(this.Data.npcImage))
			{
				string finalImg = "Texture/STATIC_TEXTURE/tutorial_npc_" + this.Data.npcImage;
				BuilderFactory.Instance.HandyBuild(this.npcImage, finalImg, null, true, false, string.Empty);
			}
			else
			{
				BuilderFactory.Instance.HandyBuild(this.npcImage, "Texture/STATIC_TEXTURE/tutorial_npc", null, true, false, string.Empty);
			}
			this.npcGroup.GetComponentInChildren<INPCMode>().SeedData(this.Data.npcText);
			// Resets every NPC widget to full alpha, undoing the fade left by the previous step's
			// close.
			this.NPCGroupFadeout(1f);
		}
		else if (this.curMode == TutorialDialog.Mode.CLICK)
		{
			this.npcGroup.SetActive(false);
			this.clickGroup.SetActive(true);
			this.arrow.transform.localPosition = this.Data.arrowPos;
			this.arrow.transform.localRotation = this.Data.arrowRot;
			this.arrow.transform.localScale = this.Data.arrowScale;
			this.mask.width = (int)this.Data.maskSize.x;
			this.mask.height = (int)this.Data.maskSize.y;
			// Pulses the mask by driving ScaleAnimation from 0 to scalesize and back without end;
			// Close stops it with iTween.Stop.
			Hashtable args = iTween.Hash(new object[]
			{
				"from",
				0,
				"to",
				this.scalesize,
				"time",
				this.scaletime,
				"easetype",
				iTween.EaseType.linear,
				"looptype",
				iTween.LoopType.pingPong,
				"onupdate",
				"ScaleAnimation"
			});
			iTween.ValueTo(base.gameObject, args);
			// Moves the click group over the target on screen and then pins its local z to -1;
			// Update repeats this every frame.
			NGUIMath.OverlayPosition(this.clickGroup.transform, this.CurTarget);
			Vector3 localPosition = this.clickGroup.transform.localPosition;
			localPosition.z = -1f;
			this.clickGroup.transform.localPosition = localPosition;
			this.clickTriger.transform.localPosition = this.Data.ctPos;
			this.clickTriger.width = (int)this.Data.ctSize.x;
			this.clickTriger.height = (int)this.Data.ctSize.y;
			// Needed after changing width and height, so the collider matches the new trigger
			// size.
			this.clickTriger.ResizeCollider();
		}
	}

	private void ShowDragonSoulHint()
	{
		GameObject activityBuilding = GameObject.Find("CityMap/MapRoot/buildings/activity");
		if (activityBuilding != null)
		{
			LinkerHub.Instance.MountHint(activityBuilding.transform, 0, null);
			LinkerHub.Instance.StartTipCount();
		}
	}

	/// <summary>
	/// Unlike the other two hints, this one mounts on the object at the step's parent path and
	/// starts no tip count.
	/// </summary>
	private void ShowMerlinTowerHint(string parent)
	{
		GameObject hintTarget = GameObject.Find(parent);
		if (hintTarget != null)
		{
			LinkerHub.Instance.MountHint(hintTarget.transform, 0, null);
		}
	}

	private void ShowJoinAllianceGuide()
	{
		GameObject allianceButton = GameObject.Find("UIManager/UI Root/UI2DCamera/PublicHUD(Clone)/PART_COMMON/BottomButtonBar/Grid/AllianceBtn");
		if (allianceButton != null)
		{
			LinkerHub.Instance.MountHint(allianceButton.transform, 3, null);
			LinkerHub.Instance.StartTipCount();
		}
	}

    private void OnUpdate(int delta)
    {
        // A non-null name means a target is already set, so there is nothing to search for.
        if (this._curTargetName != null)
        {
            return;
        }
        GameObject target = GameObject.Find(this.Data.parent);
        bool targetShown = false;
        if (null != target)
        {
            // Objects under PublicHUD count as shown only when the HUD itself reports that it is
            // showing, not by their own active state.
            if (this.Data.parent.Contains("PublicHUD"))
            {
                targetShown = UIManager.inst.publicHUD.IsShow;
            }
            else
            {
                targetShown = target.activeInHierarchy;
            }
        }
        // On success this resets the miss count and adopts the target, which also stops further
        // polling, then starts the camera move.
        if (targetShown)
        {
            this.timer = 0;
            this.CurTarget = target.transform;
            this.BeginAnimations();
        }
        else
        {
            this.timer++;
            // After eight consecutive misses, about eight seconds, the step's pipeline is marked
            // finished and the whole tutorial ends.
            if (this.timer > 7)
            {
                this.ForceSkipProcess();
                TutorialManager.Instance.Terminate();
            }
        }
    }

	private void Update()
	{
		// Only CLICK mode follows the target each frame, so the highlight stays on it while
		// cameras or UI move.
		if (this._curTargetName != null)
		{
			if (this.curMode == TutorialDialog.Mode.CLICK)
			{
				NGUIMath.OverlayPosition(this.clickGroup.transform, this.CurTarget);
				Vector3 localPosition = this.clickGroup.transform.localPosition;
				localPosition.z = -1f;
				this.clickGroup.transform.localPosition = localPosition;
			}
			return;
		}
	}

	private void ScaleAnimation(float value)
	{
		// Adds the tween value to the base mask size; with maskSize.x 200 and a value of 12.5, the
		// width becomes 212.
		this.mask.width = (int)(this.Data.maskSize.x + value);
		this.mask.height = (int)(this.Data.maskSize.y + value);
	}

	private void UglyHardCode()
	{
		// These two steps target map objects with no fixed scene path, so coroutines locate them
		// once the PVP map is active.
		if ("Tutorial_kingdom.3" == this.Data.name)
		{
			base.StartCoroutine(this.BeginFindFarm());
		}
		if ("testb_Tutorial_monster.3" == this.Data.name)
		{
			base.StartCoroutine(this.BeginFindMonster());
		}
	}

	private IEnumerator BeginFindFarm()
	{
		// Waits frame by frame until the game is in PVP mode, because the map data and view below
		// depend on it.
		while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
		{
			yield return null;
		}
		Coordinate cor = PlayerData.inst.playerCityData.cityLocation;
		TileData td = PVPMapData.MapData.GetSingleNearFarmOrSwamill(cor);
		if (td != null)
		{
			PVPSystem.Instance.Map.GotoLocation(td.Location, false);
			// After a one-second pause for the camera move, an empty marker is placed at the
			// tile's position on the Tile layer to serve as the click target.
			yield return new WaitForSeconds(1f);
			GameObject go = new GameObject();
			go.transform.parent = PVPSystem.Instance.Map.Resources;
			go.transform.localPosition = td.Position;
			go.transform.localScale = Vector3.one;
			go.layer = LayerMask.NameToLayer("Tile");
			this.CurTarget = go.transform;
			this.Init(0f);
		}
		else
		{
			UnityEngine.Debug.LogError("can not find farm!!!");
			this.ForceSkipProcess();
			TutorialManager.Instance.Terminate();
		}
		yield break;
	}

	private IEnumerator BeginFindMonster()
	{
		while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
		{
			yield return null;
		}
		Coordinate cor = PlayerData.inst.playerCityData.cityLocation;
		TileData td = PVPMapData.MapData.GetSingleNearMonster(cor);
		if (td != null)
		{
			PVPSystem.Instance.Map.GotoLocation(td.Location, false);
			// The tile's visual asset may appear only after the camera arrives, so this waits
			// until it exists before targeting it.
			while (null == td.TileView.TileAsset)
			{
				yield return null;
			}
			this.CurTarget = td.TileView.TileAsset.transform;
			this.Init(0f);
		}
		else
		{
			UnityEngine.Debug.LogError("can not find monster!!!");
			this.ForceSkipProcess();
			TutorialManager.Instance.Terminate();
		}
		yield break;
	}

	private void RemoveHardCodeDelegate()
	{
	}

	public void OnTrigerClicked()
	{
		// Forwards the actual touch position of the trigger click.
		this.SendRay(UICamera.currentTouch.pos);
	}

	private void SendRay(Vector2 pos)
	{
		bool shouldClose = false;
		// Restores the game cameras' event masks so the raycast can reach the object beneath the
		// tutorial; they are shut off again before the close decision.
		TutorialManager.Instance.ActiveTutorialLayer(false);
		if (UICamera.Raycast(pos))
		{
			// The click reaches the hit object even if the step then stays open.
			UICamera.hoveredObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			UIEventTrigger eventTrigger = UICamera.hoveredObject.GetComponent<UIEventTrigger>();
			if (null != eventTrigger && eventTrigger.onClick != null)
			{
				EventDelegate.Execute(eventTrigger.onClick);
			}
			bool hasOnClick = false;
			MonoBehaviour[] components = UICamera.hoveredObject.GetComponents<MonoBehaviour>();
			for (int i = 0; i < components.Length; i++)
			{
				MonoBehaviour monoBehaviour = components[i];
				// Only public OnClick methods count here, so a component whose OnClick is private
				// still receives the message above but does not by itself close the step.
				MethodInfo[] methods = monoBehaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
				for (int j = 0; j < methods.Length; j++)
				{
					MethodInfo methodInfo = methods[j];
					if ("OnClick" == methodInfo.Name)
					{
						hasOnClick = true;
					}
				}
			}
			// ForceSkip runs only when neither check above succeeds, so its dialog-closing side
			// effect happens only for clicks that nothing handled. A raycast that hits nothing
			// leaves the step open.
			shouldClose = (hasOnClick || (null != eventTrigger && eventTrigger.onClick != null) || this.ForceSkip());
		}
		TutorialManager.Instance.ActiveTutorialLayer(true);
		if (shouldClose)
		{
			this.CloseDialogAnim();
		}
	}

	private bool ForceSkip()
	{
		// Closes the top dialog and then treats any click on this step as handled.
		if ("Tutorial_kingdom.5" == this.Data.name)
		{
			UIManager.inst.CloseDlg(null);
			return true;
		}
		return false;
	}

	public void OnNPCGroupClicked()
	{
		// This step ignores clicks until PVP mode is active and the PVP system reports it is
		// ready.
		if ("Tutorial_kingdom.2" == this.Data.name)
		{
			if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode && PVPSystem.Instance.IsReady)
			{
				this.CloseDialogAnim();
			}
		}
		else
		{
			this.CloseDialogAnim();
		}
	}

	public void OnClickGroupClicked()
	{
		// In the Basic setting, clicks on the group are ignored. Otherwise the trigger's world
		// position is turned into a screen point through the overlay camera and raycast like a
		// real touch.
		if (TutorialManager.Instance.Resolution == TutorialManager.ABTestType.Basic)
		{
			return;
		}
		Vector3 pos = UIManager.inst.ui2DOverlayCamera.WorldToScreenPoint(this.clickTriger.transform.position);
		this.SendRay(pos);
	}

	public void BeginAnimations()
	{
		// NPC steps and steps that ignore the camera lay out at once; the others move a camera
		// first and lay out when the tween ends.
		if (this.Data.ignoreCamera || this.Data.mode == 0)
		{
			this.Init(0f);
		}
		else if (this.Data.isMiniMapCamera)
		{
			MiniMapCamera theCamera = MiniMapSystem.Instance.TheCamera;
			Camera unityCamera = theCamera.GetComponent<Camera>();
			// Centers the minimap camera on the fixed map point 640, 1280.
			Vector3 ajustedPos = theCamera.GetAjustedPos(wonderXPos, wonderYPos);
			TweenPosition move = TweenPosition.Begin(unityCamera.gameObject, this.Data.smoothTime, ajustedPos, false);
			// Clearing first leaves only this step's callback on the tween, and the null check
			// skips layout if the dialog was destroyed before the tween ends.
			move.onFinished.Clear();
			move.onFinished.Add(new EventDelegate(delegate
			{
				if (null != base.gameObject)
				{
					this.Init(0f);
					move.onFinished.Clear();
				}
			}));
		}
		else
		{
			CityCamera cityCamera = UIManager.inst.cityCamera;
			UICamera uiCamera = cityCamera.GetComponent<UICamera>();
			// With smoothTime 1 this gives 121 / 19 / 19, about 0.335; TutorialManager restores
			// the original factor on Terminate.
			cityCamera.zoomSmoothFactor = this.Data.smoothTime * 121f / 19f / 19f;
			cityCamera.TargetZoom = this.Data.cityCameraZoom;
			TweenPosition move = TweenPosition.Begin(uiCamera.gameObject, this.Data.smoothTime, this.Data.cameraPos, false);
			move.onFinished.Clear();
			move.onFinished.Add(new EventDelegate(delegate
			{
				if (null != base.gameObject)
				{
					this.Init(0f);
					move.onFinished.Clear();
				}
			}));
		}
	}

	private void ForceSkipProcess()
	{
		// Pipeline steps match by substring of the name prefix, so for Tutorial_kingdom.3 any step
		// containing Tutorial_kingdom counts.
		string[] nameParts = this.Data.name.Split(new char[]
		{
			'.'
		});
		if (nameParts.Length != 2)
		{
			return;
		}
		foreach (KeyValuePair<string, List<string>> pipeline in NewTutorial.Instance.DataSource.pipeline)
		{
			for (int i = 0; i < pipeline.Value.Count; i++)
			{
				// Only the first matching pipeline in enumeration order is marked finished, and
				// then the method returns.
				if (pipeline.Value[i].Contains(nameParts[0]))
				{
					string value = "finished";
					NewTutorialRecord newRecord = NewTutorial.Instance.GetNewRecord();
					if (newRecord.currentProcess.ContainsKey(pipeline.Key))
					{
						newRecord.currentProcess[pipeline.Key] = value;
					}
					else
					{
						newRecord.currentProcess.Add(pipeline.Key, value);
					}
					newRecord.DebugLog();
					NewTutorial.Instance.SetTutorialProgress(newRecord);
					return;
				}
			}
		}
	}

	private void NewRecordProgress()
	{
		foreach (KeyValuePair<string, List<string>> pipeline in NewTutorial.Instance.DataSource.pipeline)
		{
			// This uses an exact name match. Every pipeline containing the step advances to the
			// following step, or to finished after the last one; for steps a.1 and a.2, a.1 moves
			// the record to a.2 and a.2 moves it to finished.
			if (pipeline.Value.Contains(this.Data.name))
			{
				int stepIndex = pipeline.Value.IndexOf(this.Data.name);
				string value = null;
				if (stepIndex == pipeline.Value.Count - 1)
				{
					value = "finished";
				}
				else
				{
					value = pipeline.Value[stepIndex + 1];
				}
				NewTutorialRecord newRecord = NewTutorial.Instance.GetNewRecord();
				if (newRecord.currentProcess.ContainsKey(pipeline.Key))
				{
					newRecord.currentProcess[pipeline.Key] = value;
				}
				else
				{
					newRecord.currentProcess.Add(pipeline.Key, value);
				}
				newRecord.DebugLog();
				NewTutorial.Instance.SetTutorialProgress(newRecord);
			}
		}
	}

	public void CloseDialogAnim()
	{
		// NPC mode fades all NPC widgets from alpha 1 to 0 over npcmovetime and closes when the
		// fade completes; CLICK mode closes at once.
		if (this.curMode == TutorialDialog.Mode.NPC)
		{
			Hashtable args = iTween.Hash(new object[]
			{
				"from",
				1,
				"to",
				0,
				"time",
				this.npcmovetime,
				"easetype",
				"Linear",
				"onupdate",
				"NPCGroupFadeout",
				"oncomplete",
				"OnFadeoutComplete"
			});
			iTween.ValueTo(base.gameObject, args);
		}
		else if (this.curMode == TutorialDialog.Mode.CLICK)
		{
			this.Close();
		}
	}

	private void ShiftNpcGroupBoxCollider(bool v)
	{
		BoxCollider[] colliders = this.npcGroup.GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			BoxCollider boxCollider = colliders[i];
			boxCollider.enabled = v;
		}
	}

	private void ShiftClickGroupBoxCollider(bool v)
	{
		BoxCollider[] colliders = this.clickGroup.GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			BoxCollider boxCollider = colliders[i];
			boxCollider.enabled = v;
		}
	}

	private void NPCGroupFadeout(float value)
	{
		UIWidget[] widgets = this.npcGroup.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; i++)
		{
			UIWidget widget = widgets[i];
			widget.alpha = value;
		}
	}

	private void OnFadeoutComplete()
	{
		this.Close();
	}

	public void Open(TutorialDialog.Parameter orgParam)
	{
		this.Data = orgParam.td;
	}

	public void Close()
	{
		base.transform.FindChild("bg").GetComponent<BoxCollider>().enabled = true;
		this.npcGroup.SetActive(false);
		this.clickGroup.SetActive(false);
		iTween.Stop(base.gameObject);
		// Progress is recorded before onFinished, which the manager uses to drop this step and
		// open the next.
		this.NewRecordProgress();
		if (this.onFinished != null)
		{
			this.onFinished();
		}
	}

	public TutorialData Data
	{
		get
		{
			return this._data;
		}
		// Assigning data starts the step. NPC steps begin immediately, while the others clear the
		// target so OnUpdate polls for the object at parent, and two named steps also start their
		// map search.
		set
		{
			this._data = value;
			if (this.Data.mode == 0)
			{
				this.BeginAnimations();
			}
			else
			{
				this.CurTarget = null;
				this.UglyHardCode();
			}
		}
	}

	/// <summary>
	/// TutorialManager adds its NextStep here when a tutorial starts and removes it on Terminate.
	/// </summary>
	public Action onFinished
	{
		get;
		set;
	}

	public void ResetSelf()
	{
	}
}
