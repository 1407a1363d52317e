/*
 * Shows a short notice after a building's prestige level rises: the old level, the level one above
 * it and the power gained. It then closes itself three seconds after being shown.
 */
using UI;
using UnityEngine;

public class BuildingGloryLevelUpPopup : Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public long originLevel;

		public long addedPower;
	}

	[SerializeField]
	private UILabel _labelOriginLevel;

	[SerializeField]
	private UILabel _labelNextLevel;

	[SerializeField]
	private UILabel _labelAddedPower;

	private long _originLevel;

	private long _addedPower;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(null);
		BuildingGloryLevelUpPopup.Parameter parameter = orgParam as BuildingGloryLevelUpPopup.Parameter;
		// Without a parameter the fields keep the values from the previous show.
		if (parameter != null)
		{
			this._originLevel = parameter.originLevel;
			this._addedPower = parameter.addedPower;
		}
		this.UpdateUI();
	}

	private void UpdateUI()
	{
		this._labelOriginLevel.text = this._originLevel.ToString();
		this._labelNextLevel.text = (this._originLevel + 1L).ToString();
		this._labelAddedPower.text = string.Format("{0}{1}{2}", Utils.XLAT("id_power"), "+", this._addedPower.ToString());
		// A fresh timer starts on every show and closes the popup by its own ID.
		Utils.ExecuteInSecs(3f, delegate
		{
			UIManager.inst.ClosePopup(this.ID, null);
		});
	}
}
