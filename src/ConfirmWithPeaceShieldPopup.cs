/*
 * A two-button confirmation popup that also shows an image: opening builds the texture named by
 * the parameter's image path into the icon, and closing releases it again.
 */
using UI;

public class ConfirmWithPeaceShieldPopup : DoubleButtonPopup
{
	public UITexture icon;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		ConfirmWithPeaceShieldPopup.Parameter parameter = orgParam as ConfirmWithPeaceShieldPopup.Parameter;
		BuilderFactory.Instance.Build(this.icon, parameter.image, null, true, false, true, string.Empty);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		BuilderFactory.Instance.Release(this.icon);
	}

	public class Parameter : DoubleButtonPopup.Parameter
	{
		public string image;
	}
}
