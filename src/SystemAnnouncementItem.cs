/*
 * Scrolls one announcement label left each frame and reports two crossings through callbacks.
 * onMoveIn fires when x drops below minus the text width. onMoveOut fires when x drops below minus
 * the text width plus the background width.
 */
using UnityEngine;

public class SystemAnnouncementItem : MonoBehaviour {
	public const float DEFAULT_SPEED = 300f;

	public UILabel LB_text;
	public System.Action<long> onMoveOut;
	public System.Action<long> onMoveIn;

	[HideInInspector] private float speed = DEFAULT_SPEED;
	private long id = 0;
	private Vector3 locPos = Vector3.zero;

	private int textLength;
	private bool isAllMoveIn = false;
	private bool isAllMoveOut = false;
	private int displayAllPos = 0;
	private int moveOutPos = 0;

	public string text {
		set {
			LB_text.text = value;
		}
	}

	public void AllMoveOut() {
		isAllMoveOut = true;
		if (onMoveOut != null) {
			onMoveOut(id);
		}
	}

	public void AllMoveIn() {
		isAllMoveIn = true;
		if (onMoveIn != null) {
			onMoveIn(id);
		}
	}

	/// <summary>
	/// Example: with a label 400 wide and a background 800 wide, the item starts at x =
	/// DEFAULT_SPEED (300), fires onMoveIn below -400 and fires onMoveOut below -1200.
	/// </summary>
	public void Display(long inId, string message, int backgroundLength, float inSpeed = DEFAULT_SPEED) {
		id = inId;
		text = message;
		speed = inSpeed;
		textLength = LB_text.width;
		locPos = Vector3.zero;
		locPos.x = DEFAULT_SPEED;
		displayAllPos = -textLength;
		moveOutPos = -textLength - backgroundLength;
	}

	private void UpdatePos() {
		locPos.x -= speed * Time.deltaTime;
		// The flags make each callback fire once, even though the item keeps moving after crossing
		// its threshold.
		if (!isAllMoveIn && locPos.x < displayAllPos) {
			AllMoveIn();
		}
		if (!isAllMoveOut && locPos.x < moveOutPos) {
			AllMoveOut();
		}
		transform.localPosition = locPos;
	}

	public void Release() {
		Destroy(gameObject);
	}

	public void Update() {
		UpdatePos();
	}
}
