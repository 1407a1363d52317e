/*
 * Keeps a stack of popups that are loaded from prefabs under BASE_PATH and parented to one camera.
 * Open instantiates the prefab and requires the requested PopupBase type. It shifts every UIPanel
 * depth above the top popup's highest depth, so a new popup draws over the earlier ones, and
 * pushes a record before calling OnShowPopup. Close acts only on the popup at the top of the
 * stack, so popups must close in the reverse order of opening. A single instance registers itself
 * in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupManager : MonoBehaviour
{
    private class PopupRecord
    {
        public PopupBase m_Popup;
        /// <summary>
        /// The highest panel depth of this popup; the next popup's panels start one above it.
        /// </summary>
        public int m_MaxDepth;

        public PopupRecord(PopupBase popup, int maxDepth) 
        {
            m_Popup = popup;
            m_MaxDepth = maxDepth;
        }
    }

    public const string BASE_PATH = "Prefab/UI/Popups/";
    public const int BASE_DEPTH = 50;
    
    public Camera m_Camera;

    static PopupManager m_Instance = null;

    private Stack<PopupRecord> m_PopupStack = new Stack<PopupRecord>();

    #region Static Properties

    public static PopupManager Instance
    {
        get
        {
            // Logs an error but still returns null when no manager has woken yet; IsAvailable
            // checks this without logging.
            if (m_Instance == null)
            {
                Debug.LogError("PopupManager not yet created.");
            }
            return m_Instance;
        }
    }

    public static bool IsAvailable
    {
        get
        {
            return m_Instance != null;
        }
    }

    #endregion

    public void Dispose()
    {
        // Clears only the static reference; the stack and any open popups are left as they are.
        m_Instance = null;
    }

    public T Open<T>(string assetName) where T : PopupBase
    {
        PopupBase popup = CreateInstance(BASE_PATH + assetName);
        if (popup != null)
        {
            T dlg = popup as T;
			if (dlg != null)
			{
                int maxDepth = int.MinValue;
                // Example: a top popup with max depth 57 gives an offset of 58, so a panel at
                // depth 2 moves to 60; with an empty stack, the offset is BASE_DEPTH, 50.
                int offsetDepth = m_PopupStack.Count > 0 ? m_PopupStack.Peek().m_MaxDepth + 1 : BASE_DEPTH;
                UIPanel[] panels = dlg.gameObject.GetComponentsInChildren<UIPanel>(true);
                int nPanels = panels.Length;
                for (int i = 0; i < nPanels; ++i)
                {
                    var currentPanel = panels[i];
                    currentPanel.depth += offsetDepth;
                    maxDepth = Math.Max(maxDepth, currentPanel.depth);
                }
                // With no panels, the record's max depth is the offset minus one, so the next
                // popup starts at this same offset.
                if (nPanels == 0)
                {
                    maxDepth = offsetDepth - 1;
                }

                dlg.transform.parent = m_Camera.transform;
                dlg.transform.localPosition = Vector3.zero;
                dlg.transform.localRotation = Quaternion.identity;
                dlg.transform.localScale = Vector3.one;
                dlg.gameObject.SetActive(true);

                m_PopupStack.Push(new PopupRecord(dlg, maxDepth));
				dlg.OnShowPopup();
                
                return dlg;
			}
			else
			{
				// A prefab whose PopupBase is of another type is destroyed, and null is returned.
				GameObject.Destroy(popup.gameObject);
			}
        }

        return null;
    }

	public void Close(PopupBase popup)
	{
        // Peek on an empty stack throws InvalidOperationException; a popup that is not on top is
        // left open and is not destroyed.
        PopupRecord record = m_PopupStack.Peek();
        if (record.m_Popup == popup)
		{
			// OnClosePopup runs before the record is popped and the object is destroyed.
			popup.OnClosePopup();
            m_PopupStack.Pop();
			GameObject.Destroy(popup.gameObject);
		}
	}

    #region MonoBehaviour functions
    void Awake()
    {
        // A second manager destroys its own GameObject and leaves the first one registered.
        if (m_Instance != null && m_Instance != this)
        {
            Debug.LogError("There is should be only one PopupManager instance.");
            GameObject.Destroy(this.gameObject);
            return;
        }

        m_Instance = this;
    }

	#endregion
	
	#region Static functions
	private static PopupBase CreateInstance(string assetName)
	{
        // Returns null when the asset is missing or not a GameObject, or when the instance's root
        // has no PopupBase; in that last case, the instance is destroyed.
        GameObject prefab = AssetManager.Instance.HandyLoad(assetName) as GameObject;
		if (prefab != null)
		{
			GameObject go = (GameObject)GameObject.Instantiate(prefab);
			if (go != null)
			{
				PopupBase popup = go.GetComponent<PopupBase>();
				if (popup != null)
				{
					return popup;
				}
				else
				{
					GameObject.Destroy(go);
				}
			}
		}
		
		return null;
	}
	#endregion
}
