using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Owns the UI: the root with the 2D cameras, the city and world cameras, the splash screen, the
	/// toast and the public HUD, and the screens opened by the path of their prefab: the dialog
	/// stack, the popup stack above it and the system blockers above both.
	/// </summary>
	public class UIManager : MonoBehaviour
	{
		private const string DIALOG_PATH = "Prefab/UI/Dialogs/";
		private const string POPUP_PATH = "Prefab/UI/Popups/";
		private const string SYSTEM_BLOCKER_PATH = "Prefab/UI/SystemBlockers/";
		private const string HUD_PATH = "Prefab/UI/HUD/";
		private const string MANUAL_BLOCKER = "ManualBlocker";
		/// <summary>The panels of the first popup start at this depth, above every dialog.</summary>
		private const int POPUP_BASE_DEPTH = 100;

		/// <summary>Paths of the dialogs opened by name.</summary>
		public static class DialogType
		{
			public const string IAPStoreDialog = "IAP/IAPStoreDialog";
		}

		private static UIManager _inst;

		public static UIManager inst
		{
			get
			{
				if (_inst == null)
				{
					GameObject go = new GameObject("UIManager");
					DontDestroyOnLoad(go);
					_inst = go.AddComponent<UIManager>();
				}
				return _inst;
			}
		}

		public UIRoot uiRoot;
		public Camera ui2DCamera;
		public Camera ui2DOverlayCamera;
		public CityCamera cityCamera;
		public TileCamera tileCamera;
		public SplashScreen splashScreen;
		public Toast toast;
		public ToastManager toastManager;
		public PublicHUD publicHUD;
		/// <summary>Set once the cloud screen has been loaded with the city.</summary>
		public CloudScreen Cloud;
		public readonly PriorityPopupQueue priorityPopupQueue = new PriorityPopupQueue();

		// The argument of these three is whether the public HUD is shown.
		public Action<bool> onPublicHudStateChange;
		public Action<bool> onAllPopupClosed;
		public Action<bool> onAllSystemBlockerClosed;
		/// <summary>Called whenever a close leaves no dialog and no popup open.</summary>
		public Action OnWindowClear;

		private readonly List<Dialog> _dialogs = new List<Dialog>();
		private readonly Dictionary<string, Dialog> _dialogCache = new Dictionary<string, Dialog>();
		/// <summary>Each dialog's isOcclusive as made, before an OpenDlg overrode it.</summary>
		private readonly Dictionary<Dialog, bool> _dialogOwnOcclusive = new Dictionary<Dialog, bool>();
		private readonly List<Popup> _popups = new List<Popup>();
		private readonly Dictionary<string, UIControler> _systemBlockers = new Dictionary<string, UIControler>();
		private int _lastPopupID;
		private int _occlusionCount;
		private bool _hudHiddenByDialogs;
		private GameObject _timerHud;

		/// <summary>
		/// True while the priority popup queue opens a popup, so the screen records that the game
		/// opened it rather than the player.
		/// </summary>
		public bool AutoOpen { get; internal set; }

		public int dialogStackCount
		{
			get { return _dialogs.Count; }
		}

		public int popupStackCount
		{
			get { return _popups.Count; }
		}

		public bool IsDialogClear
		{
			get { return _dialogs.Count == 0; }
		}

		public bool IsPopupClear
		{
			get { return _popups.Count == 0; }
		}

		public bool HasSystemBlocker
		{
			get { return _systemBlockers.Count > 0; }
		}

		private Dialog TopDialog
		{
			get { return _dialogs.Count > 0 ? _dialogs[_dialogs.Count - 1] : null; }
		}

		private Popup TopPopup
		{
			get { return _popups.Count > 0 ? _popups[_popups.Count - 1] : null; }
		}

		private bool IsHudShown
		{
			get { return publicHUD != null && publicHUD.IsShow; }
		}

		/// <summary>
		/// Builds what the scene holds: the UI root with the 2D camera and the overlay camera above it,
		/// the city camera, which stays off until the city is loaded, the world camera, and the
		/// splash screen and toast.
		/// </summary>
		private void Awake()
		{
			_inst = this;
			uiRoot = AddChild<UIRoot>(transform, "UI Root");
			ui2DCamera = AddCamera(uiRoot.transform, "UI2DCamera");
			ui2DOverlayCamera = AddCamera(uiRoot.transform, "UI2DOverlayCamera");
			cityCamera = AddCamera(transform, "CityCamera").gameObject.AddComponent<CityCamera>();
			cityCamera.gameObject.SetActive(false);
			tileCamera = AddCamera(transform, "TileCamera").gameObject.AddComponent<TileCamera>();

			splashScreen = AddChild<SplashScreen>(ui2DOverlayCamera.transform, "SplashScreen");
			splashScreen.messageLabel = AddChild<UILabel>(splashScreen.transform, "Message");
			splashScreen.progressBar = AddChild<UISlider>(splashScreen.transform, "Progress");
			splashScreen.versionLabel = AddChild<UILabel>(splashScreen.transform, "Version");
			splashScreen.startGameBtn = AddChild<UIButton>(splashScreen.transform, "StartGameButton");
			splashScreen.startGameBtn.onClick.Add(new EventDelegate(splashScreen.OnStartGameBtnClicked));
			splashScreen.SetValue(0f);
			splashScreen.HideStartGameBtn();
			splashScreen.Hide();

			toast = AddChild<Toast>(ui2DOverlayCamera.transform, "Toast");
			toast.label = AddChild<UILabel>(toast.transform, "Label");
			toast.label.gameObject.SetActive(false);
			toastManager = toast.gameObject.AddComponent<ToastManager>();

			// The stack of the popups opened by PopupManager.Open, which puts them under the 2D camera.
			AddChild<PopupManager>(uiRoot.transform, "PopupManager").m_Camera = ui2DCamera;
		}

		private static T AddChild<T>(Transform parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.layer = parent.gameObject.layer;
			go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

		private static Camera AddCamera(Transform parent, string name)
		{
			Camera camera = AddChild<Camera>(parent, name);
			camera.gameObject.AddComponent<UICamera>();
			return camera;
		}

		/// <summary>Puts an instance of the prefab at path under parent.</summary>
		private GameObject LoadScreen(string path, Transform parent)
		{
			GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path), parent);
			go.layer = parent.gameObject.layer;
			return go;
		}

		#region Popups
		/// <summary>
		/// Opens the popup on top of the popup stack and gives it the focus. Its panels are put above
		/// those of the popup below it. Returns null, after logging, when the path has no popup.
		/// </summary>
		public Popup OpenPopup(string popupType, UIControler.UIParameter param = null)
		{
			GameObject go = LoadScreen(POPUP_PATH + popupType, ui2DCamera.transform);
			Popup popup = go.GetComponent<Popup>();
			if (popup == null)
			{
				Debug.LogError("UIManager: no popup at " + popupType);
				Destroy(go);
				return null;
			}

			Popup below = TopPopup;
			int baseDepth = POPUP_BASE_DEPTH;
			if (below != null)
			{
				baseDepth = Math.Max(below.basePanelDepth, below.maxPanelDepth) + 1;
				// A screen that opens a popup while it is still being opened itself has no focus
				// to lose yet; asking it to would run its opening again.
				if (below._state.isStatesFocused)
					below.LoseFocus();
			}
			else if (TopDialog != null && TopDialog._state.isStatesFocused)
			{
				TopDialog.LoseFocus();
			}

			popup.popupType = popupType;
			popup.ID = ++_lastPopupID;
			popup.ResetPanelDepth(baseDepth);
			_popups.Add(popup);
			popup.Focus(param);
			return popup;
		}

		/// <summary>
		/// Closes and destroys the popup with this ID; an ID that is not open is ignored. When it was
		/// the top one, the focus goes to the screen below.
		/// </summary>
		public void ClosePopup(int ID, UIControler.UIParameter param = null)
		{
			int index = _popups.FindIndex(p => p.ID == ID);
			if (index < 0)
			{
				return;
			}
			Popup popup = _popups[index];
			_popups.RemoveAt(index);
			popup.Destroy(param);

			// The count is read after the close, because a queued priority popup may open from it.
			if (index == _popups.Count)
			{
				FocusTop();
			}
			if (_popups.Count == 0)
			{
				if (onAllPopupClosed != null)
				{
					onAllPopupClosed(IsHudShown);
				}
				CheckWindowClear();
			}
		}

		public void CloseAllPopup(UIControler.UIParameter param = null)
		{
			while (_popups.Count > 0)
			{
				ClosePopup(_popups[_popups.Count - 1].ID, param);
			}
		}

		public bool IsPopupExist(string popupType)
		{
			return _popups.Exists(p => p.popupType == popupType);
		}

		/// <summary>Closes the popup on top of the stack, if any.</summary>
		public void CloseTopPopup(UIControler.UIParameter param = null)
		{
			Popup top = TopPopup;
			if (top != null)
			{
				ClosePopup(top.ID, param);
			}
		}

		public bool IsTopPopup(int ID)
		{
			Popup top = TopPopup;
			return top != null && top.ID == ID;
		}

		public void ShowConfirmationBox(string title, string content, string confirmText, string cancelText,
			ChooseConfirmationBox.ButtonState buttonState, Action onConfirm = null)
		{
			OpenPopup("ChooseConfirmationBox", new ChooseConfirmationBox.Parameter
			{
				title = title,
				content = content,
				confirmButtonText = confirmText,
				cancelButtonText = cancelText,
				buttonState = buttonState,
				onConfirm = onConfirm
			});
		}

		/// <summary>
		/// The same with an action for each button: onConfirm for the confirm button, onCancel for the
		/// cancel button; onClose runs whenever the box closes.
		/// </summary>
		public void ShowConfirmationBox(string title, string content, string confirmText, string cancelText,
			ChooseConfirmationBox.ButtonState buttonState, Action onCancel, Action onConfirm, Action onClose = null)
		{
			OpenPopup("ChooseConfirmationBox", new ChooseConfirmationBox.Parameter
			{
				title = title,
				content = content,
				confirmButtonText = confirmText,
				cancelButtonText = cancelText,
				buttonState = buttonState,
				onConfirm = onConfirm,
				onCancel = onCancel,
				onClose = onClose
			});
		}
		#endregion

		/// <summary>Shows the localised text of key as a toast.</summary>
		public void ShowBasicToast(string key)
		{
			toastManager.AddBasicToast(key);
		}

		/// <summary>
		/// Shows as a toast what wearing a piece changed: benefits gained and lost, set bonus gained
		/// and lost.
		/// </summary>
		public void ShowEquipmentSuitBenefitChangeTip(List<Benefits.BenefitValuePair> allAddedBenefit, List<Benefits.BenefitValuePair> allRemovedBenefit,
			ConfigEquipmentSuitEnhanceInfo addEquipmentSuitEnhance, ConfigEquipmentSuitEnhanceInfo delEquipmentSuitEnhance)
		{
			toast.Show(EquipmentBenefitChange.Describe(allAddedBenefit, allRemovedBenefit, addEquipmentSuitEnhance, delEquipmentSuitEnhance));
		}

		#region Dialogs
		/// <summary>
		/// Puts the dialog on top of the dialog stack. A dialog already in the stack moves to the top
		/// and opens again with the new parameter. hidePrevious hides the dialog below instead of only
		/// taking its focus; hideHUD hides the public HUD until the dialogs are closed; closePopups
		/// closes every popup first. occlusive, when given, says whether the dialog stops the city and
		/// world cameras this time; null keeps the dialog's own setting.
		/// </summary>
		public void OpenDlg(string dlgType, UIControler.UIParameter param = null, bool hidePrevious = true, bool hideHUD = true, bool closePopups = true, bool? occlusive = null)
		{
			if (closePopups)
			{
				CloseAllPopup();
			}
			Dialog dlg = LoadDlg(dlgType);
			if (dlg == null)
			{
				return;
			}
			if (_dialogs.Remove(dlg))
			{
				dlg.Close();
			}
			// Set only while the dialog is closed, so that its _Show and _Hide stay paired.
			bool ownOcclusive;
			if (!_dialogOwnOcclusive.TryGetValue(dlg, out ownOcclusive))
			{
				ownOcclusive = dlg.isOcclusive;
				_dialogOwnOcclusive.Add(dlg, ownOcclusive);
			}
			dlg.isOcclusive = occlusive.HasValue ? occlusive.Value : ownOcclusive;

			Dialog previous = TopDialog;
			if (previous != null)
			{
				if (hidePrevious)
				{
					previous.Hide();
				}
				else
				{
					previous.LoseFocus();
				}
			}
			if (hideHUD && IsHudShown)
			{
				_hudHiddenByDialogs = true;
				publicHUD.HideHUD();
			}

			_dialogs.Add(dlg);
			// A popup left open keeps the focus above the dialog.
			if (IsPopupClear)
			{
				dlg.Focus(param);
			}
			else
			{
				dlg.Show(param);
			}
		}

		/// <summary>
		/// Closes every dialog in the stack, top first, and brings back the public HUD if a dialog
		/// hid it. Popups stay open.
		/// </summary>
		public void CloseDlg(UIControler.UIParameter param = null)
		{
			while (_dialogs.Count > 0)
			{
				Dialog dlg = _dialogs[_dialogs.Count - 1];
				_dialogs.RemoveAt(_dialogs.Count - 1);
				dlg.Close(param);
			}
			if (_hudHiddenByDialogs)
			{
				_hudHiddenByDialogs = false;
				publicHUD.ShowHUD();
			}
			CheckWindowClear();
		}

		/// <summary>
		/// Closes the top dialog and shows the one below it again with openParam; with none below,
		/// brings back the public HUD if the dialogs hid it.
		/// </summary>
		public void BackToPreDlg(UIControler.UIParameter closeParam = null, UIControler.UIParameter openParam = null)
		{
			Dialog top = TopDialog;
			if (top == null)
			{
				return;
			}
			_dialogs.RemoveAt(_dialogs.Count - 1);
			top.Close(closeParam);
			Dialog previous = TopDialog;
			if (previous != null)
			{
				if (IsPopupClear)
				{
					previous.Focus(openParam);
				}
				else
				{
					previous.Show(openParam);
				}
				return;
			}
			if (_hudHiddenByDialogs)
			{
				_hudHiddenByDialogs = false;
				publicHUD.ShowHUD();
			}
			CheckWindowClear();
		}

		/// <summary>Whether the dialog is in the dialog stack.</summary>
		public bool IsDlgExist(string dlgType)
		{
			Dialog dlg;
			return _dialogCache.TryGetValue(dlgType, out dlg) && _dialogs.Contains(dlg);
		}

		/// <summary>Whether the dialog is the top one of the stack.</summary>
		public bool IsTheCurrentDialog(string dlgType)
		{
			Dialog dlg;
			return TopDialog != null && _dialogCache.TryGetValue(dlgType, out dlg) && TopDialog == dlg;
		}

		/// <summary>The dialog made for that path, or null if it was never opened.</summary>
		public T GetDlg<T>(string dlgType) where T : Dialog
		{
			Dialog dlg;
			_dialogCache.TryGetValue(dlgType, out dlg);
			return dlg as T;
		}

		/// <summary>Creates the dialog ahead of its first OpenDlg, so that opening it is quick.</summary>
		public void _CreateDlgUIAsync(string dlgType)
		{
			LoadDlg(dlgType);
		}

		private Dialog LoadDlg(string dlgType)
		{
			Dialog dlg;
			if (_dialogCache.TryGetValue(dlgType, out dlg) && dlg != null)
			{
				return dlg;
			}
			GameObject go = LoadScreen(DIALOG_PATH + dlgType, ui2DCamera.transform);
			dlg = go.GetComponent<Dialog>();
			if (dlg == null)
			{
				Debug.LogError("UIManager: no dialog at " + dlgType);
				Destroy(go);
				return null;
			}
			dlg.Create();
			go.SetActive(false);
			_dialogCache[dlgType] = dlg;
			return dlg;
		}
		#endregion

		#region System blockers
		/// <summary>
		/// Shows the blocker over every other screen. A blocker of that type already shown is shown
		/// again with the new parameter. A blocker prefab without a screen of its own name is a plain
		/// SystemBlocker.
		/// </summary>
		public void ShowSystemBlocker(string blockerType, UIControler.UIParameter param = null)
		{
			UIControler blocker;
			if (_systemBlockers.TryGetValue(blockerType, out blocker))
			{
				blocker.Hide();
				blocker.Focus(param);
				return;
			}
			GameObject go = LoadScreen(SYSTEM_BLOCKER_PATH + blockerType, ui2DOverlayCamera.transform);
			blocker = go.GetComponent<UIControler>();
			if (blocker == null)
			{
				blocker = go.AddComponent<SystemBlocker>();
			}
			_systemBlockers.Add(blockerType, blocker);
			blocker.Focus(param);
		}

		public void HideSystemBlocker(string blockerType, UIControler.UIParameter param = null)
		{
			UIControler blocker;
			if (!_systemBlockers.TryGetValue(blockerType, out blocker))
			{
				return;
			}
			_systemBlockers.Remove(blockerType);
			blocker.Destroy(param);
			if (_systemBlockers.Count == 0 && onAllSystemBlockerClosed != null)
			{
				onAllSystemBlockerClosed(IsHudShown);
			}
		}

		/// <summary>Blocks input while the game waits on something the player started.</summary>
		public void ShowManualBlocker()
		{
			ShowSystemBlocker(MANUAL_BLOCKER);
		}

		public void HideManualBlocker()
		{
			HideSystemBlocker(MANUAL_BLOCKER);
		}
		#endregion

		/// <summary>
		/// Counts the occlusive screens shown; while there is one, the city and world cameras stop
		/// rendering, as the screen covers them.
		/// </summary>
		public void SetOcclusion(bool occlusive)
		{
			_occlusionCount += occlusive ? 1 : -1;
			bool sceneVisible = _occlusionCount <= 0;
			cityCamera.GetComponent<Camera>().enabled = sceneVisible;
			tileCamera.GetComponent<Camera>().enabled = sceneVisible;
		}

		/// <summary>The 2D UI stops taking touch and mouse input.</summary>
		public void DisableUI2DTouchAndMouse()
		{
			UICamera uiCamera = ui2DCamera.GetComponent<UICamera>();
			uiCamera.useTouch = false;
			uiCamera.useMouse = false;
		}

		public void EnableUI2DTouchAndMouse()
		{
			UICamera uiCamera = ui2DCamera.GetComponent<UICamera>();
			uiCamera.useTouch = true;
			uiCamera.useMouse = true;
		}

		/// <summary>Closes the action circle shown around a tile of the kingdom map, if one is open.</summary>
		public void CloseKingdomTouchCircle()
		{
			if (KingdomTouchCircle.Instance != null)
			{
				KingdomTouchCircle.Instance.Close();
			}
		}

		/// <summary>
		/// Loads the public HUD under the 2D camera, once, when the game enters the city: after the
		/// opening, whose skip (OpeningSkip) removes the camera's first child.
		/// </summary>
		public void InitPublicHud()
		{
			if (publicHUD == null)
			{
				publicHUD = LoadScreen(HUD_PATH + "PublicHUD", ui2DCamera.transform).GetComponent<PublicHUD>();
			}
		}

		/// <summary>Loads the HUD that holds the city's timer bars, once.</summary>
		public void InitTimerHud()
		{
			if (_timerHud == null)
			{
				_timerHud = LoadScreen(HUD_PATH + "TimerHUD", ui2DCamera.transform);
			}
		}

		private void FocusTop()
		{
			if (TopPopup != null)
			{
				TopPopup.Focus();
			}
			else if (TopDialog != null)
			{
				TopDialog.Focus();
			}
		}

		private void CheckWindowClear()
		{
			if (IsDialogClear && IsPopupClear && OnWindowClear != null)
			{
				OnWindowClear();
			}
		}
	}
}
