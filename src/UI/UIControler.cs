/*
 * Drives a UI object through ordered lifecycle states from INVALID up to FOCUSED. Public methods
 * such as Open, Show or Close only name a target state. ChangeState then walks toward that state
 * one step at a time, calling the protected step method for each step, which in turn calls the
 * virtual On… hook that subclasses override. Upward steps are _Create, _Open, _Show and _Focus;
 * downward steps are _LoseFocus, _Hide, _Close and _Destory. The show and hide steps also toggle
 * the GameObject and, for occlusive objects, UIManager occlusion.
 */
using UnityEngine;

namespace UI
{
	public class UIControler : MonoBehaviour {
		public class UIParameter {
		}

		public class States {
			/// <summary>
			/// The values are consecutive integers from 0 to 4, so ChangeState can step between
			/// them with ++ and --.
			/// </summary>
			public const int STATES_INVALID = 0;
			public const int STATES_UNSETUPED = STATES_INVALID+1;
			public const int STATES_SETUPED = STATES_UNSETUPED+1;
			public const int STATES_DISPALYED = STATES_SETUPED+1;
			public const int STATES_FOCUSED = STATES_DISPALYED+1;

			private int _state;
			public States() {
				_state = STATES_INVALID;
			}
			public int currentState { get { return _state; } }

			public bool isStatesInvalid { get { return _state == STATES_INVALID; } }
			public bool isStatesUnsetuped { get { return _state == STATES_UNSETUPED; } }
			public bool isStatesSetuped { get { return _state == STATES_SETUPED; } }
			public bool isStatesDisplayed { get { return _state == STATES_DISPALYED; } }
			public bool isStatesFocused { get { return _state == STATES_FOCUSED; } }

			public void SetState(int state) { _state = state; }
		}
		public States _state = new States();

		/// <summary>
		/// Several public methods share a target state: Show and LoseFocus both aim at DISPALYED,
		/// Open and Hide at SETUPED, and Create and Close at UNSETUPED. The steps actually run
		/// depend on the current state.
		/// </summary>
		public void Create(UIParameter orgParam = null) { ChangeState(States.STATES_UNSETUPED, orgParam); }
		public void Open(UIParameter orgParam = null) { ChangeState(States.STATES_SETUPED, orgParam); }
		public void Show(UIParameter orgParam = null) { ChangeState(States.STATES_DISPALYED, orgParam); }
		public void Focus(UIParameter orgParam = null) { ChangeState(States.STATES_FOCUSED, orgParam); }
		
		public void LoseFocus(UIParameter orgParam = null) { ChangeState(States.STATES_DISPALYED, orgParam); }
		public void Hide(UIParameter orgParam = null) { ChangeState(States.STATES_SETUPED, orgParam); }
		public void Close(UIParameter orgParam = null) { ChangeState(States.STATES_UNSETUPED, orgParam); }
		public void Destroy(UIParameter orgParam = null) { ChangeState(States.STATES_INVALID, orgParam); }
		
		/// <summary>
		/// Example: from INVALID, Show runs _Create, _Open and _Show in that order and ends at
		/// DISPALYED. A later Close runs _Hide and _Close and ends at UNSETUPED. Asking for the
		/// current state does nothing.
		/// </summary>
		public void ChangeState(int newState, UIParameter orgParam = null) {
			if (newState == _state.currentState)
				return;

			if (newState > _state.currentState) {
				// Each upward step is the one that leaves state i, from the current state up to
				// newState minus one.
				for (int i = _state.currentState; i < newState; ++i) {
					System.Action<UIParameter> stateFunction = _GetOutStateFunction_2Invalid(i);
					stateFunction(orgParam);
				}
			} else {
				// Downward steps start at the current state and stop just above newState.
				for (int i = _state.currentState; i > newState; --i) {
					System.Action<UIParameter> stateFunction = _GetOutStateFunction_2Focus(i);
					stateFunction(orgParam);
				}
			}

			// The state is stored only after every step has run, so hooks called during the walk
			// still read the old state.
			_state.SetState(newState);
		}

		/// <summary>
		/// Maps a state to the step that leaves it upward; FOCUSED has no upward step and gets
		/// null.
		/// </summary>
		protected System.Action<UIParameter> _GetOutStateFunction_2Invalid(int fromState) {
			switch (fromState) {
				case States.STATES_INVALID: { return _Create; }
				case States.STATES_UNSETUPED: { return _Open; }
				case States.STATES_SETUPED: { return _Show; }
				case States.STATES_DISPALYED: { return _Focus; }
				default:
					return default(System.Action<UIParameter>);
			}
		}
		/// <summary>
		/// Maps a state to the step that leaves it downward; INVALID has none and gets null.
		/// </summary>
		protected System.Action<UIParameter> _GetOutStateFunction_2Focus(int fromState) {
			switch (fromState) {
				case States.STATES_UNSETUPED: { return _Destory; }
				case States.STATES_SETUPED: { return _Close; }
				case States.STATES_DISPALYED: { return _Hide; }
				case States.STATES_FOCUSED: { return _LoseFocus; }
				default:
					return default(System.Action<UIParameter>);
			}
		}

		protected void _Create(UIParameter orgParam) {
			OnCreate(orgParam);
			// OnInit always receives null, not the parameter passed to Create.
			OnInit(null);
		}
		[System.NonSerialized]
		public bool isAutoOpen = false;
		protected virtual void _Open(UIParameter orgParam) {
			// Records whether UIManager marked this open as automatic; _Close passes the flag to
			// the close trace and then resets it.
			isAutoOpen = UIManager.inst.AutoOpen;
			OnOpen(orgParam);
			OperationTrace.TraceOpenPage(gameObject.name, isAutoOpen);
		}
		public bool isOcclusive = false;
		protected virtual void _Show(UIParameter orgParam) {
			// For occlusive objects, _Show sets UIManager occlusion and _Hide clears it, so the
			// two run as a pair.
			if (isOcclusive)
				UIManager.inst.SetOcclusion(true);
			// Activated before OnShow so the hook runs on an active object.
			gameObject.SetActive(true);
			OnShow(orgParam);
		}
		protected void _Focus(UIParameter orgParam) {
			OnFocus(orgParam);
		}
		protected void _LoseFocus(UIParameter orgParam) {
			OnLoseFocus(orgParam);
		}
		protected virtual void _Hide(UIParameter orgParam) {
			if (isOcclusive)
				UIManager.inst.SetOcclusion(false);
			OnHide(orgParam);
			// Deactivated after OnHide, so the hook still runs while the object is active.
			gameObject.SetActive(false);
		}

		protected virtual void _Close(UIParameter orgParam) {
			OnClose(orgParam);
			OperationTrace.TraceClosePage(gameObject.name, isAutoOpen);
			isAutoOpen = false;
		}

		protected void _Destory(UIParameter orgParam) {
			OnFinalize(orgParam);
			// Removes the GameObject only after OnFinalize has run.
			Destroy(gameObject);
		}



		public virtual void OnInit(UIParameter orgParam = null) { }

		public virtual void OnCreate(UIParameter orgParam = null) { }

		public virtual void OnOpen(UIParameter orgParam = null) { }

		public virtual void OnShow(UIParameter orgParam = null) { }

		public virtual void OnFocus(UIParameter orgParam = null) { }

		public virtual void OnLoseFocus(UIParameter orgParam = null) { }

		public virtual void OnHide(UIParameter orgParam = null) { }

		public virtual void OnClose(UIParameter orgParam = null) {}

		public virtual void OnFinalize(UIParameter orgParam = null) { }
	}
}
