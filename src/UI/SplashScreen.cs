using System;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// The loading screen: a message and a progress bar for the loading steps, the version, and a
	/// start button for channels where the player signs in before the game loads.
	/// </summary>
	public class SplashScreen : MonoBehaviour
	{
		public UILabel messageLabel;
		public UISlider progressBar;
		public UILabel versionLabel;
		public UIButton startGameBtn;

		public Action onStartGameClickedCallback;

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void SetMessage(string message)
		{
			messageLabel.text = message;
		}

		/// <summary>Progress from 0 to 1.</summary>
		public void SetValue(float value)
		{
			progressBar.value = value;
		}

		/// <summary>Shows the app version that the version file gave, with its build number.</summary>
		public void SetVersion()
		{
			versionLabel.text = string.Format("{0}.{1} ({2})", NativeManager.inst.AppMajorVersion, NativeManager.inst.AppMinorVersion, NativeManager.inst.BuildNumber);
		}

		public void ShowStartGameBtn()
		{
			startGameBtn.gameObject.SetActive(true);
		}

		public void HideStartGameBtn()
		{
			startGameBtn.gameObject.SetActive(false);
		}

		public void OnStartGameBtnClicked()
		{
			if (onStartGameClickedCallback != null)
			{
				onStartGameClickedCallback();
			}
		}
	}
}
