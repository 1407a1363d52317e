using System.Collections.Generic;
using System.Text;
using UI;

/// <summary>
/// The VIP screen. nextVipLevel is the VIP level it is opened at, the one that gives what the
/// player asked for; with none it opens at the player's own level. It shows the player's VIP
/// points against the shown level's, whether the player's VIP runs, and the level's privileges
/// and benefits; the arrows step through the levels of the VIP table, and the points button opens
/// the store, where VIP points are bought.
/// </summary>
public class VIPBacePopup : Dialog
{
	public UILabel levelLabel;
	public UILabel pointsLabel;
	public UILabel stateLabel;
	public UILabel privilegesLabel;
	public UILabel benefitsLabel;
	public UIProgressBar pointsBar;
	public UIButton prevBtn;
	public UIButton nextBtn;
	public UIButton getPointsBtn;

	private List<VIP_Level_Info> _levels = new List<VIP_Level_Info>();
	private int _shown;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_levels = new List<VIP_Level_Info>(ConfigManager.inst.DB_VIP_Level.GetRows());
		_levels.Sort((a, b) => a.Level.CompareTo(b.Level));
		Parameter param = orgParam as Parameter;
		VIP_Level_Info own = PlayerData.inst.hostPlayer.VIPLevelInfo;
		int level = param != null && param.nextVipLevel > 0 ? param.nextVipLevel : (own != null ? own.Level : 0);
		_shown = System.Math.Max(0, _levels.FindIndex(l => l.Level == level));
		EventDelegate.Add(prevBtn.onClick, OnPrevBtnPressed);
		EventDelegate.Add(nextBtn.onClick, OnNextBtnPressed);
		EventDelegate.Add(getPointsBtn.onClick, OnGetPointsBtnPressed);
		DB.DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
		UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		EventDelegate.Remove(prevBtn.onClick, OnPrevBtnPressed);
		EventDelegate.Remove(nextBtn.onClick, OnNextBtnPressed);
		EventDelegate.Remove(getPointsBtn.onClick, OnGetPointsBtnPressed);
		DB.DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
	}

	private void OnUserDataChanged(long uid)
	{
		if (uid == PlayerData.inst.uid)
			UpdateUI();
	}

	public void OnPrevBtnPressed()
	{
		if (_shown > 0)
		{
			_shown--;
			UpdateUI();
		}
	}

	public void OnNextBtnPressed()
	{
		if (_shown < _levels.Count - 1)
		{
			_shown++;
			UpdateUI();
		}
	}

	public void OnGetPointsBtnPressed()
	{
		Utils.ShowIAPStore();
	}

	private void UpdateUI()
	{
		if (_levels.Count == 0)
			return;
		VIP_Level_Info info = _levels[_shown];
		long points = PlayerData.inst.userData.vipPoint;
		levelLabel.text = Utils.XLAT("vip_uppercase_level") + " " + info.Level;
		pointsLabel.text = points + "/" + info.Points;
		pointsBar.value = info.Points > 0 ? System.Math.Min(1f, (float)points / info.Points) : 1f;
		stateLabel.text = Utils.XLAT(PlayerData.inst.hostPlayer.VIPActive ? "vip_status_active" : "vip_status_inactive");
		StringBuilder privileges = new StringBuilder();
		for (int i = 0; i < info.privileges.Count; i++)
			privileges.AppendLine(Utils.XLAT(info.privileges[i]));
		privilegesLabel.text = privileges.ToString().TrimEnd();
		StringBuilder benefits = new StringBuilder();
		List<Benefits.BenefitValuePair> pairs = info.benefits.GetBenefitsPairs(true);
		for (int i = 0; i < pairs.Count; i++)
		{
			PropertyDefinition prop = pairs[i].propertyDefinition;
			if (prop != null)
				benefits.AppendLine(prop.Name + " " + prop.ConvertToDisplayString(pairs[i].value, true));
		}
		benefitsLabel.text = benefits.ToString().TrimEnd();
		prevBtn.gameObject.SetActive(_shown > 0);
		nextBtn.gameObject.SetActive(_shown < _levels.Count - 1);
	}

	public class Parameter : DialogParameter
	{
		public int nextVipLevel;
	}
}
