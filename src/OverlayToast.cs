/*
 * Shows queued toast messages one at a time. Show adds an item and can first clear the queue and
 * cut short the current toast. Update starts the next item only when no animation is running and
 * the game is not in loading mode. AnimateIn grows and fades in the background, fades in the text,
 * waits the item's duration, fades the background out, hides it and calls the item's close
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class OverlayToast : MonoBehaviour
{
	public UISprite m_Background;
	public UILabel m_Content;
	public int m_BackgroundWidth = 2730;
	
	private Queue<ToastItem> m_Queue = new Queue<ToastItem>();
	private IEnumerator m_Coroutine;
	private ToastItem m_Item;
	
	private void Start()
	{
		m_Background.gameObject.SetActive(false);
	}

	public void Show(string content, Action onclose = null, float duration = 3.0f, bool clear = false)
	{
		if (clear)
		{
			// Clearing stops the running animation but still fires the current item's onclose, so
			// that item's close is reported. The new item then goes into the empty queue.
			m_Queue.Clear();
			if (m_Coroutine != null)
			{
				StopCoroutine(m_Coroutine);
				m_Coroutine = null;
			}
			if (m_Item != null && m_Item.onclose != null)
				m_Item.onclose();
			m_Item = null;
		}
		
		ToastItem item = new ToastItem();
		item.content = content;
		item.duration = duration;
		item.onclose = onclose;
		
		m_Queue.Enqueue(item);
	}
	
	private void Update()
	{
		// m_Coroutine is set on start and cleared at the end of AnimateIn, so it acts as the busy
		// flag that keeps toasts from overlapping.
		if (m_Coroutine == null && m_Queue.Count > 0 && GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.LoadingMode)
		{
			m_Item = m_Queue.Dequeue();
			StartCoroutine(m_Coroutine = AnimateIn());
		}
	}
	
	private IEnumerator AnimateIn()
	{
		m_Background.gameObject.SetActive(true);
		m_Content.text = m_Item.content;
		
		m_Content.alpha = 0.0f;
		
		// Each fade lasts about a third of a second, because t gains three times the frame time on
		// each frame.
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime * 3.0f)
		{
			m_Background.alpha = Mathf.Lerp(0.0f, 1.0f, t);
			m_Background.width = (int)Mathf.Lerp(0.0f, m_BackgroundWidth, t);
			yield return null;
		}
		
		m_Background.alpha = 1.0f;
		m_Background.width = m_BackgroundWidth;
		
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime * 3.0f)
		{
			m_Content.alpha = Mathf.Lerp(0.0f, 1.0f, t);
			yield return null;
		}
		
		m_Background.alpha = 1.0f;
		m_Content.alpha = 1.0f;
		
		yield return new WaitForSeconds(m_Item.duration);
		
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime * 3.0f)
		{
			m_Background.alpha = Mathf.Lerp(1.0f, 0.0f, t);
			yield return null;
		}
		
		m_Background.gameObject.SetActive(false);
		
		if (m_Item.onclose != null)
			m_Item.onclose();
		m_Item = null;
		m_Coroutine = null;
	}
	
	private class ToastItem
	{
		public string content;
		public float duration;
		public Action onclose;
	}
}
