namespace UI
{
	/// <summary>
	/// Base of the full-screen dialogs that UIManager keeps on its dialog stack. Each dialog is made
	/// once and reused: closing it leaves it created, hidden, for the next OpenDlg.
	/// </summary>
	public class Dialog : UIControler
	{
		public class DialogParameter : UIControler.UIParameter
		{
		}

		/// <summary>The buttons of the dialog's frame.</summary>
		[System.Serializable]
		public class ManagerPanel
		{
			public UIButton BT_Back;
			public UIButton BT_Close;
		}

		public ManagerPanel uiManagerPanel = new ManagerPanel();

		/// <summary>The frame's close button: closes the whole dialog stack.</summary>
		public void OnCloseButtonPress()
		{
			UIManager.inst.CloseDlg();
		}
	}
}
