/*
 * Sizes a sprite mesh to show progress. SetProgress clamps the value to the range 0 to 1 and marks
 * the bar dirty only when it changes, and Update then sets the width once, never below m_minWidth.
 * With the defaults, 0.5 gives a width of 50, and 0.1 gives 10, which is raised to 20.
 */
using UnityEngine;
using I2.Loc;

/// <summary>
/// PVP Progess bar for banner
/// </summary>
public class UISpriteMeshProgressBar : MonoBehaviour
{
	[SerializeField] protected UISpriteMesh				m_spriteMesh;

	protected bool										m_dirty			= false;

	[SerializeField] protected int						m_minWidth		= 20;
	[SerializeField] protected int						m_maxWidth		= 100;
	protected float										m_progress		= 1.0f;

	void Start()
	{
		// Marking the bar dirty here makes the first Update apply the starting width.
		m_dirty = true;
	}

	private void Update()
	{
		if (m_dirty)
		{
			m_dirty = false;
			if (m_spriteMesh)
			{
				m_spriteMesh.width = Mathf.Max((int)(m_progress * m_maxWidth), m_minWidth);
			}
		}
	}

	public void SetProgress(float progress)
	{
		progress = Mathf.Clamp(progress, 0f, 1f);

		if (m_progress != progress)
		{
			m_progress = progress;
			m_dirty = true;
		}
	}
}
