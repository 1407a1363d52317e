/*
 * Runs a scrolling announcement ticker. ShowMessage adds text to messageQueue, and each message
 * becomes a SystemAnnouncementItem clone under container that scrolls across the background. When
 * an item has fully entered, its callback starts the next queued message and raises displayCount.
 * When an item has moved out, its callback destroys the oldest item and lowers displayCount, and
 * the object is hidden once nothing is left on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;

public class SystemAnnouncement : UI.Hud {
	/// <summary>
	/// Keys are ids taken from curId, which increases by one per message.
	/// </summary>
	public Queue<KeyValuePair<long, string>> messageQueue = new Queue<KeyValuePair<long, string>>();
	public Queue<KeyValuePair<long, SystemAnnouncementItem>> displayQueue = new Queue<KeyValuePair<long, SystemAnnouncementItem>>();

	public GameObject container;
	public UISprite background;
	public SystemAnnouncementItem orgItem;
	private float moveSpeed = 200f;
	private int curId = 0;
	private int displayCount = 0;

	public void Init() {
		gameObject.SetActive(false);
		displayCount = 0;
		// Destroys the item objects still on screen before both queues are emptied.
		foreach (KeyValuePair<long, SystemAnnouncementItem> kv in displayQueue) {
			GameObject.Destroy(kv.Value.gameObject);
		}
		displayQueue.Clear();
		messageQueue.Clear();
	}

	// 메세지 보이기
	public void ShowMessage(string message) {
		messageQueue.Enqueue(new KeyValuePair<long, string>(curId++, message));
		if (!gameObject.activeSelf) {
			Show();
		}
		// The counts are equal only when every item on screen has fully entered, so a new item can
		// start now; otherwise the item still entering starts the next one from OnMessageMoveIn.
		if (displayQueue.Count == displayCount) {
			EnqueueDisplayQueue();
		}
	}

	// 오브젝트 보이기
	private void Show() {
		gameObject.SetActive(true);
	}

	// 오브젝트 감추기
	private void Hide() {
		gameObject.SetActive(false);
	}

	// 메시지 보이기<전부 보인 상태가되면 메세지 출력한상태로(displayQueue)로 옮기기>
	private void EnqueueDisplayQueue() {
		if (messageQueue.Count > 0) {
			KeyValuePair<long, string> kv = messageQueue.Dequeue();
			// Clones the orgItem template under container; the template itself is never moved or
			// displayed directly.
			GameObject obj = NGUITools.AddChild(container, orgItem.gameObject);
			obj.SetActive(true);
			SystemAnnouncementItem item = obj.GetComponent<SystemAnnouncementItem>();
			item.Display(kv.Key, kv.Value, background.width, moveSpeed);
			item.onMoveIn = OnMessageMoveIn;
			item.onMoveOut = OnMessageMoveOut;
			displayQueue.Enqueue(new KeyValuePair<long, SystemAnnouncementItem>(kv.Key, item));
		}
	}

	// 메시지 감추기(displayQueue에서 메세지 제거)
	private void DequeueDisplayQueue() {
		// Items leave in the order they entered, so the dequeued item is the one that just moved
		// out.
		if (displayQueue.Count > 0) {
			SystemAnnouncementItem item = displayQueue.Dequeue().Value;
			item.Release();
		}

		if (displayQueue.Count == 0) {
			Hide();
		}
	}

	private void OnMessageMoveIn(long id) {
		EnqueueDisplayQueue();
		displayCount++;
	}

	private void OnMessageMoveOut(long id) {
		DequeueDisplayQueue();
		displayCount--;
	}
}
