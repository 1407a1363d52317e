/*
 * Outlines one grid cell with a border piece and pulses the cell's sprites. Start caches the child
 * SpriteRenderers once, and Update sets all their alphas every frame to a triangle wave between
 * m_alphaMin and m_alphaMax. The wave's period is twice m_alphaInterval and it follows real time,
 * so Time.timeScale has no effect. setPosition shows one of three pieces (side corner, top corner,
 * diagonal line) and mirrors it with negative scale to cover the other directions.
 */
using UnityEngine;

public class SpellGrid : MonoBehaviour
{
    public enum Position
    {
        LeftCorner,
        RightCorner,
        TopCorner,
        BottomCorner,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Inner,
    }

    [SerializeField]
    protected GameObject m_rightCorner;
    [SerializeField]
    protected GameObject m_topCorner;
    [SerializeField]
    protected GameObject m_topRightLine;

    public Position m_position;

    [SerializeField]
    protected float m_alphaInterval = 1.0f;
    [SerializeField]
    protected float m_alphaMin = 0.2f;
    [SerializeField]
    protected float m_alphaMax = 1.0f;

    /// <summary>
    /// Filled once in Start, so sprites added later are not pulsed.
    /// </summary>
    protected SpriteRenderer[] m_allSpriteRenderer;

    protected void Start()
    {
        m_allSpriteRenderer = GetComponentsInChildren<SpriteRenderer>();
    }

    protected void Update()
    {
        float curTime = Time.realtimeSinceStartup;
        float t = 0f;
        // Example with interval 1, min 0.2 and max 1: at 2.5 s tt is 0.5 and t is 0.5; at 3.5 s tt
        // is 1.5 and t is 2 − 1.5 = 0.5. Both give alpha 0.6, once rising and once falling.
        float tt = curTime % (2f * m_alphaInterval);
        if (tt < m_alphaInterval)
        {
            t = tt / m_alphaInterval;
        }
        else
        {
            t = 2.0f - tt / m_alphaInterval;
        }

        float da = Mathf.Lerp(m_alphaMin, m_alphaMax, t);

        foreach (SpriteRenderer sr in m_allSpriteRenderer)
        {
            // Skips renderers destroyed since Start.
            if (sr != null)
            {
                Color c = sr.color;
                c.a = da;
                sr.color = c;
            }
        }
    }

    public void setPosition(Position position)
    {
        m_position = position;

        // All pieces are switched off first so only the chosen one stays visible; Inner leaves
        // none.
        m_rightCorner.SetActive(false);
        m_topCorner.SetActive(false);
        m_topRightLine.SetActive(false);

        switch(position)
        {
            case Position.LeftCorner:
                {
                    // Negative x scale mirrors the right corner into a left one.
                    m_rightCorner.transform.localScale = new Vector3(-1f, 1f, 1f);
                    m_rightCorner.SetActive(true);
                }
                break;
            case Position.RightCorner:
                {
                    m_rightCorner.transform.localScale = new Vector3(1f, 1f, 1f);
                    m_rightCorner.SetActive(true);
                }
                break;
            case Position.TopCorner:
                {
                    m_topCorner.transform.localScale = new Vector3(1f, 1f, 1f);
                    m_topCorner.SetActive(true);
                }
                break;
            case Position.BottomCorner:
                {
                    // Negative y scale flips the top corner into a bottom corner.
                    m_topCorner.transform.localScale = new Vector3(1f, -1f, 1f);
                    m_topCorner.SetActive(true);
                }
                break;
            case Position.TopLeft:
                {
                    m_topRightLine.transform.localScale = new Vector3(-1f, 1f, 1f);
                    m_topRightLine.SetActive(true);
                }
                break;
            case Position.TopRight:
                {
                    m_topRightLine.transform.localScale = new Vector3(1f, 1f, 1f);
                    m_topRightLine.SetActive(true);
                }
                break;
            case Position.BottomLeft:
                {
                    // Negating both axes turns the top-right line into a bottom-left one.
                    m_topRightLine.transform.localScale = new Vector3(-1f, -1f, 1f);
                    m_topRightLine.SetActive(true);
                }
                break;
            case Position.BottomRight:
                {
                    m_topRightLine.transform.localScale = new Vector3(1f, -1f, 1f);
                    m_topRightLine.SetActive(true);
                }
                break;
            case Position.Inner:
                break;
            default:
                break;
        }
    }
}
