using I2.Loc;
using UnityEngine;

/// <summary>
/// Shows toasts by their localisation key; it lives with UIManager's toast.
/// </summary>
public class ToastManager : MonoBehaviour
{
	public static ToastManager Instance
	{
		get { return UI.UIManager.inst.toastManager; }
	}

	/// <summary>Shows the localised text of the key as a plain toast.</summary>
	public void AddBasicToast(string key)
	{
		UI.UIManager.inst.toast.Show(ScriptLocalization.Get(key, true));
	}
}
