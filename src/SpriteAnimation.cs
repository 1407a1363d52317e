using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a UISprite through a list of sprite names (a busy spinner, a glow) at a fixed frame rate,
/// looping. RebuildSpriteList takes the names again and starts from the first frame.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
    public UISprite m_Sprite;
    public string[] m_SpriteNames;
    public float m_FramesPerSecond = 15f;

    private List<string> m_Frames = new List<string>();
    private int m_Index;
    private float m_Delta;

    private void Start()
    {
        RebuildSpriteList();
    }

    public void RebuildSpriteList()
    {
        m_Frames.Clear();
        if (m_SpriteNames != null)
        {
            for (int i = 0; i < m_SpriteNames.Length; ++i)
            {
                if (!string.IsNullOrEmpty(m_SpriteNames[i]))
                    m_Frames.Add(m_SpriteNames[i]);
            }
        }
        m_Index = 0;
        m_Delta = 0f;
        if (m_Sprite != null && m_Frames.Count > 0)
            m_Sprite.spriteName = m_Frames[0];
    }

    private void Update()
    {
        if (m_Sprite == null || m_Frames.Count < 2 || m_FramesPerSecond <= 0f)
            return;
        m_Delta += Time.unscaledDeltaTime;
        float rate = 1f / m_FramesPerSecond;
        while (m_Delta >= rate)
        {
            m_Delta -= rate;
            m_Index = (m_Index + 1) % m_Frames.Count;
        }
        m_Sprite.spriteName = m_Frames[m_Index];
    }
}
