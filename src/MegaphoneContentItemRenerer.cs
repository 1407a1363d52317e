using System;
using UnityEngine;

/// <summary>
/// One row of the broadcast ticker: shows the sender and the message for displayTime seconds,
/// then reports itself finished through OnFinish. OnCloseHandler finishes it at once.
/// </summary>
public class MegaphoneContentItemRenerer : MonoBehaviour
{
	public UILabel userNameLabel;
	public UILabel messageLabel;
	public float displayTime = 10f;

	public Action<MegaphoneContentItemRenerer> OnFinish;

	private float _timeLeft;
	private bool _showing;

	public void SetData(MegaphoneContent content)
	{
		userNameLabel.text = content.userName;
		messageLabel.text = content.message;
		_timeLeft = displayTime;
		_showing = true;
	}

	public void OnCloseHandler()
	{
		if (!_showing)
			return;
		_showing = false;
		if (OnFinish != null)
			OnFinish(this);
	}

	void Update()
	{
		if (!_showing)
			return;
		_timeLeft -= Time.deltaTime;
		if (_timeLeft <= 0f)
			OnCloseHandler();
	}
}
