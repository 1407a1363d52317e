/*
 * Loads icon textures onto materials or UI textures through one queue that Update drains each
 * frame. Each valid request is served first from textures already in memory, then from the icon
 * cache, and otherwise by a download coroutine when none is running. A finished download is
 * written to the icon cache before its texture is handed to the request. Textures are reference
 * counted per url; each completed request holds one reference until it stops being valid, and the
 * texture is destroyed when its count reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomIconLoader : MonoBehaviour
{
    /// <summary>
    /// Download limit in seconds, measured on the wall clock; a download still running past it is
    /// abandoned and its request is dropped.
    /// </summary>
    private const float TIME_OUT_TIME = 10;
    /// <summary>
    /// True while a download coroutine runs; Update starts no new download until it is cleared.
    /// </summary>
    protected bool m_loading = false;
    protected Queue<CustomIconLoadRequest> m_allLoadRequest = new Queue<CustomIconLoadRequest>();
    protected List<CustomIconLoadRequest> m_allCompleteRequest = new List<CustomIconLoadRequest>();
    protected Dictionary<string, Texture> m_allTexture = new Dictionary<string, Texture>();
    protected Dictionary<string, int> m_allTextureRefCounter = new Dictionary<string, int>();
    protected CustomIconCache m_iconCache = new CustomIconCache();
    /// <summary>
    /// Scratch list reused by Update for requests that must wait for a later pass; it is cleared
    /// after each pass.
    /// </summary>
    protected List<CustomIconLoadRequest> m_allDelayedLoadRequest = new List<CustomIconLoadRequest>();

    protected static CustomIconLoader ms_instance = null;
    /// <summary>
    /// Created on first access on a new GameObject that is kept across scene loads, so Update keeps
    /// running after scene changes.
    /// </summary>
    public static CustomIconLoader Instance
    {
        get
        {
            if(ms_instance == null)
            {

                GameObject obj = new GameObject("Instance_CustomIconLoader");
                DontDestroyOnLoad(obj);
                ms_instance = obj.AddComponent<CustomIconLoader>();
            }
            
            return ms_instance;
        }
    }

    protected Texture TryGetTexture(string url)
    {
        Texture result = null;
        m_allTexture.TryGetValue(url, out result);

        return result;
    }

    /// <summary>
    /// Keeps the first texture stored for a url and raises its count by one; a texture passed for a
    /// url that is already stored is not kept.
    /// </summary>
    protected void AddTextureRef(string url, Texture texture)
    {
        if(!m_allTexture.ContainsKey(url))
        {
            m_allTexture.Add(url, texture);
        }

        if (!m_allTextureRefCounter.ContainsKey(url))
        {
            m_allTextureRefCounter.Add(url, 0);
        }

        m_allTextureRefCounter[url] = m_allTextureRefCounter[url] + 1;
    }

    /// <summary>
    /// For example, two requests sharing one url leave the texture alive after the first release
    /// and destroy it after the second.
    /// </summary>
    protected void RemoveTextureRef(string url)
    {
        if (!m_allTextureRefCounter.ContainsKey(url))
        {
            m_allTextureRefCounter.Add(url, 0);
        }

        m_allTextureRefCounter[url] = m_allTextureRefCounter[url] - 1;

        if (m_allTextureRefCounter[url] <= 0 && m_allTexture.ContainsKey(url))
        {
            Texture texture = m_allTexture[url];
            if (texture)
            {
                GameObject.Destroy(texture);
            }

            m_allTexture.Remove(url);
        }
    }

    public void requestCustomIcon(Material targetMaterial, string localPath, string remoteIcon, bool logRequestInfo = false)
    {
        CustomIconLoadRequest loadRequest = new CustomIconLoadRequest(targetMaterial, localPath, remoteIcon, !m_iconCache.isIconCached(remoteIcon));
        if(logRequestInfo)
        {
            loadRequest.DebugOutput();
        }

        // Queued requests for the same material are cancelled before the input check, so a call
        // with an empty remoteIcon still cancels earlier pending loads for it without adding a new
        // one.
        foreach(CustomIconLoadRequest tmp in m_allLoadRequest)
        {
            if(tmp.TargetMaterial && tmp.TargetMaterial == targetMaterial)
            {
                tmp.RequestCanceled = true;
            }
        }
        
        if(null == targetMaterial || string.IsNullOrEmpty(remoteIcon))
        {
            return;
        }

        m_allLoadRequest.Enqueue(loadRequest);
    }

    public void requestCustomIcon(UITexture targetUITexture, string localPath, string remoteIcon, bool logRequestInfo = false)
    {
        CustomIconLoadRequest loadRequest = new CustomIconLoadRequest(targetUITexture, localPath, remoteIcon, !m_iconCache.isIconCached(remoteIcon));
        if (logRequestInfo)
        {
            loadRequest.DebugOutput();
        }

        foreach (CustomIconLoadRequest tmp in m_allLoadRequest)
        {
            if (tmp.TargetUITexture && tmp.TargetUITexture == targetUITexture)
            {
                tmp.RequestCanceled = true;
            }
        }
        
        if (null == targetUITexture || string.IsNullOrEmpty(remoteIcon))
        {
            return;
        }

        m_allLoadRequest.Enqueue(loadRequest);
    }

    private void Update()
    {
        // Requests that fail isRequestValid in either pass below are dropped, because they are
        // never re-queued.
        m_allDelayedLoadRequest.Clear();

        while (m_allLoadRequest.Count > 0)
        {
            CustomIconLoadRequest loadRequest = m_allLoadRequest.Dequeue();
            if (loadRequest.isRequestValid())
            {
                // A hit in memory or in the cache completes the request in this frame and takes
                // one reference.
                if(loadRequest.LocalIconSetted)
                {
                    Texture texture = TryGetTexture(loadRequest.Url);
                    if(texture)
                    {
                        loadRequest.texture = texture;
                        AddTextureRef(loadRequest.Url, texture);

                        m_allCompleteRequest.Add(loadRequest);
                    }
                    else
                    {
                        Texture cachedTexture = m_iconCache.tryGet(loadRequest.Url);
                        if (cachedTexture)
                        {
                            loadRequest.texture = cachedTexture;
                            AddTextureRef(loadRequest.Url, cachedTexture);

                            m_allCompleteRequest.Add(loadRequest);
                        }
                        else
                        {
                            // Neither source has the texture, so the request waits for the
                            // download pass below.
                            m_allDelayedLoadRequest.Add(loadRequest);
                        }                        
                    }
                }
                else
                {
                    m_allDelayedLoadRequest.Add(loadRequest);
                }
                
                continue;
            }
        }

        //放回不能立即执行的请求
        for (int i = 0; i < m_allDelayedLoadRequest.Count; i++)
        {
            CustomIconLoadRequest loadRequest = m_allDelayedLoadRequest[i];
            m_allLoadRequest.Enqueue(loadRequest);
        }
        //清空
        m_allDelayedLoadRequest.Clear();
        
        // StartCoroutine runs loadCoroutine up to its first yield, which sets m_loading, so
        // normally one download starts per frame; a download that is done at once finishes
        // synchronously and lets the loop start another.
        while (m_loading == false && m_allLoadRequest.Count > 0)
        {
            CustomIconLoadRequest loadRequest = m_allLoadRequest.Dequeue();
            if(loadRequest.isRequestValid())
            {
                if (loadRequest.LocalIconSetted)
                {
                    StartCoroutine(loadCoroutine(loadRequest));
                }
                else
                {
                    m_allDelayedLoadRequest.Add(loadRequest);
                }
                
                continue;
            }
        }

        //放回不能立即执行的请求
        for (int i = 0; i < m_allDelayedLoadRequest.Count; i++)
        {
            CustomIconLoadRequest loadRequest = m_allDelayedLoadRequest[i];
            m_allLoadRequest.Enqueue(loadRequest);
        }
        //清空
        m_allDelayedLoadRequest.Clear();

        tryReleaseNoRefTexture();
    }
    
    IEnumerator loadCoroutine(CustomIconLoadRequest loadRequest)
    {
        m_loading = true;
        DateTime beforDT = System.DateTime.Now;
        // Url is appended to the first asset address as <address>/assets/icon/<url>.
        WWW www = new WWW(string.Format("{0}/assets/icon/{1}", NetApi.inst.AssetsAddrs[0], loadRequest.Url));

        while (!www.isDone)
        {
            // For example, a download still running after 10.5 seconds breaks out with isDone
            // false, so nothing is cached.
            TimeSpan ts = System.DateTime.Now - beforDT;
            if (ts.TotalSeconds > TIME_OUT_TIME)
            {
                break;
            }
            yield return null;
        }
        
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            if(null != www.bytes)
            {
                // Bytes are cached even if the request was cancelled meanwhile, so a later request
                // for the same url finds them.
                m_iconCache.doCache(loadRequest.Url, www.bytes);
                if (loadRequest.isRequestValid())
                {
                    Texture texture = m_iconCache.tryGet(loadRequest.Url);
                    loadRequest.texture = texture;
                    AddTextureRef(loadRequest.Url, texture);

                    m_allCompleteRequest.Add(loadRequest);
                }
            }            
        }
        www.Dispose();
        // Cleared on every exit path, including timeout and error, so the next Update can start
        // another download.
        m_loading = false;
    }

    protected void tryReleaseNoRefTexture()
    {
        // Walks backwards so that RemoveAt does not skip the following item.
        for(int i = m_allCompleteRequest.Count - 1; i >= 0; i--)
        {
            CustomIconLoadRequest loadRequest = m_allCompleteRequest[i];
            if (!loadRequest.isRequestValid())
            {
                RemoveTextureRef(loadRequest.Url);
                m_allCompleteRequest.RemoveAt(i);
            }
        }
    }
}
