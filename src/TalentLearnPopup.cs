using UI;

/// <summary>
/// What the lord's and the dragon knight's talent popups share: the node's name, level and the
/// next level's description, and the learn button, which sends LearnRequest for the next level.
/// </summary>
public abstract class TalentLearnPopup : Popup
{
	public UILabel talentName;
	public UILabel talentLevel;
	public UILabel talentDescription;
	public UIButton learnButton;

	private long _nextTalentId;

	protected abstract string LearnRequest { get; }

	protected abstract void Draw();

	/// <summary>
	/// Shows a node at level (0: not learned) of maxLevel; nextTalentId is the talent of its next
	/// level, 0 at the top. It can be learned with a point left and the node's requirements met.
	/// </summary>
	protected void ShowNode(string name, string description, int level, int maxLevel, long nextTalentId, bool canLearn)
	{
		talentName.text = name;
		talentDescription.text = description;
		talentLevel.text = level + "/" + maxLevel;
		_nextTalentId = nextTalentId;
		learnButton.isEnabled = nextTalentId != 0 && canLearn;
	}

	public void OnLearnClick()
	{
		if (_nextTalentId == 0)
			return;
		RequestManager.inst.SendRequest(LearnRequest, Utils.Hash("uid", PlayerData.inst.uid, "talent_id", _nextTalentId), (ok, data) =>
		{
			if (ok)
				Draw();
		}, true);
	}
}
