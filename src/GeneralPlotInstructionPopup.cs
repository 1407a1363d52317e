using UI;
using UnityEngine;

/// <summary>
/// A popup telling the story behind a feature: a banner picture, a title and the text. It is
/// opened by name with its Parameter.
/// </summary>
public class GeneralPlotInstructionPopup : Popup
{
	public class Parameter : PopupParameter
	{
		/// <summary>
		/// The title.
		/// </summary>
		public string tile;
		public string description;
		public string bgPath;
	}

	[SerializeField]
	private UILabel _labelTitle;
	[SerializeField]
	private UILabel _labelDescription;
	[SerializeField]
	private UITexture _textureBackground;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter parameter = orgParam as Parameter;
		_labelTitle.text = parameter.tile;
		_labelDescription.text = parameter.description;
		BuilderFactory.Instance.HandyBuild(_textureBackground, parameter.bgPath, null, true, false, string.Empty);
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
