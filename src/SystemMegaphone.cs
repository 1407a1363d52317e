/*
 * Shows megaphone messages, each paired with a user name, as pooled MegaphoneContentItemRenerer
 * objects laid out by a UIGrid. ShowMessage queues the content and shows it at once; when two or
 * more items are already listed, the oldest is asked to close first. An item's OnFinish callback
 * removes it from items, returns it to the pool, lays out the grid again and continues with any
 * queued message.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class SystemMegaphone : UI.Hud {
	public Queue<MegaphoneContent> messageQueue = new Queue<MegaphoneContent>();
	private List<MegaphoneContentItemRenerer> items = new List<MegaphoneContentItemRenerer>();

	public UIGrid container;
	public UISprite background;
	public MegaphoneContentItemRenerer orgItem;
	public GameObject itemRoot;
	private float moveSpeed = 300f;
	private int curId = 0;
	private int displayCount = 0;

	private bool init = false;
	private GameObjectPool pools = new GameObjectPool();

	/// <summary>
	/// Guarded by init, so the pool is set up only once and later calls from ShowMessage keep the
	/// existing queue.
	/// </summary>
	public void Init() {
		if(!init) {
			init = true;
			gameObject.SetActive(false);
			displayCount = 0;
			pools.Initialize(orgItem.gameObject, itemRoot);
			messageQueue.Clear();
		}
	}

	// 메세지 보이기
	public void ShowMessage(string userName, string message) {
		Init();
		messageQueue.Enqueue(new MegaphoneContent(userName,message));
		if (!gameObject.activeSelf) {
			Show();
		}

		EnqueueDisplayQueue();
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
		// 1개 꺼놓기
		if(items.Count >= 2) {
			// items is in display order, so items[0] is the oldest item.
			MegaphoneContentItemRenerer item = items[0];
			item.OnCloseHandler();
		}

		ShowItem();
	}

	private void ShowItem() {
		if(messageQueue.Count > 0) {
			MegaphoneContent content = messageQueue.Dequeue();
			GameObject obj = pools.AddChild(container.gameObject);
			obj.SetActive(true);
			MegaphoneContentItemRenerer item = obj.GetComponent<MegaphoneContentItemRenerer>();
			item.OnFinish = FinishHandler;
			item.SetData(content);
			items.Add(item);

			// Lays the grid out again at once so the new child takes its slot.
			container.repositionNow = true;
			container.Reposition();
		}
	}

	private void FinishHandler(MegaphoneContentItemRenerer item) {
		// The Contains check makes a second finish call for the same item harmless to the list.
		if(items.Contains(item)) {
			items.Remove(item);
		}
		pools.Release(item.gameObject);

		container.repositionNow = true;
		container.Reposition();

		displayCount--;

		// Continues with any message still waiting in the queue.
		if(messageQueue.Count > 0) {
			EnqueueDisplayQueue();
		}
	}
}
