using System;
using System.Collections;

/// <summary>
/// The vault's server calls and its panel: loading the vault data, drawing the gold out and
/// opening the vault panel.
/// </summary>
public class VaultFunHelper
{
	private const string VAULT_POPUP = "Vault/VaultPopup";

	private static VaultFunHelper _instance;

	public static VaultFunHelper Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new VaultFunHelper();
			}
			return _instance;
		}
	}

	/// <summary>Asks for the vault data; the reply's tables update DB_Treasury before callback.</summary>
	public void RequestVaultData(Action<bool, object> callback)
	{
		MessageHub.inst.GetPortByAction("Treasury:loadData").SendRequest(null, callback, false);
	}

	/// <summary>Takes the gold out of the vault; early draws it before the term ends, without interest.</summary>
	public void DrawGold(bool early)
	{
		Hashtable param = new Hashtable();
		param["early"] = early ? 1 : 0;
		MessageHub.inst.GetPortByAction("Treasury:drawGold").SendRequest(param, null, true);
	}

	/// <summary>Opens the vault panel; onClose runs once it has been closed.</summary>
	public void ShowVault(Action onClose)
	{
		UI.Popup popup = UI.UIManager.inst.OpenPopup(VAULT_POPUP, null);
		if (popup != null && onClose != null)
		{
			popup.onPriorityClose = delegate(UI.Popup p) { onClose(); };
		}
	}
}
