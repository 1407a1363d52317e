/*
 * Base class for popups. It adds an ID, a popupType registered with BuilderFactory while the popup
 * is open, panel-depth offsetting and an onPriorityClose callback fired at finalization.
 */
using UnityEngine;

namespace UI
{
	public class Popup : UIControler {
		public class PopupParameter : UIControler.UIParameter {
		}
		
		[HideInInspector]
		public string popupType;
		
		[HideInInspector]
		public int ID;
		public int basePanelDepth { get; private set; }
		public int maxPanelDepth { get; private set; }

		public bool KeepTop;
		public bool Skipable = true;
		public System.Action<Popup> onPriorityClose;

		/// <summary>
		/// Adds basePanelDepth to every child UIPanel, including inactive ones, and records the
		/// highest result. For example, base 100 with panels at 0 and 2 gives depths 100 and 102
		/// and maxPanelDepth 102. Depths accumulate, so a second call adds the base again.
		/// </summary>
		public void ResetPanelDepth(int basePanelDepth) {
			this.basePanelDepth = basePanelDepth;
			maxPanelDepth = int.MinValue;
			UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>(true);
			for (int i = 0; i < panels.Length; i++) {
				panels[i].depth += basePanelDepth;
				maxPanelDepth = System.Math.Max(maxPanelDepth, panels[i].depth);
			}
		}

		protected override void _Open(UIParameter orgParam) {
			// Registration happens before the base open step and unregistration before the base
			// close step, so OnOpen and OnClose run while popupType is still registered.
			BuilderFactory.Instance.Register(popupType, BuilderFactory.UIType.popup);
			base._Open(orgParam);
		}

		protected override void _Close(UIParameter orgParam) {
			BuilderFactory.Instance.Unregister(popupType, BuilderFactory.UIType.popup);
			base._Close(orgParam);
		}

		public override void OnClose (UIParameter orgParam)
		{
			base.OnClose (orgParam);
		}

		/// <summary>
		/// onPriorityClose runs after the base finalization, just before _Destory destroys the
		/// GameObject.
		/// </summary>
		public override void OnFinalize(UIParameter orgParam = null) {
			base.OnFinalize(orgParam);
			if (onPriorityClose != null) {
				onPriorityClose(this);
			}
		}

		public virtual string Type {
			get {
				return "Popup";
			}
		}
	}

}
