/*
 * Binds one recipient row to its icon, title frame and label, and keeps the shared selection list
 * in step with its toggle, adding the target name once when checked.
 */
using System.Collections.Generic;
using UnityEngine;

public class MailSelectionRenderer : MonoBehaviour
{
	public UITexture m_PlayerIcon;
	public UILabel m_PlayerName;
	public UIToggle m_Toggle;

	private string m_Target;
	private List<string> m_Selection;

	public void SetData(string playerIcon, string customIcon, long lordTitleId, string playerName, string target, List<string> selection)
	{
		m_Target = target;
		m_Selection = selection;

		CustomIconLoader.Instance.requestCustomIcon(m_PlayerIcon, playerIcon, customIcon);
        LordTitlePayload.Instance.ApplyUserAvator(m_PlayerIcon, lordTitleId, 2);
		m_PlayerName.text = playerName;
		// The starting check state comes from the shared list, so names picked earlier stay
		// checked when rows are rebuilt.
		m_Toggle.Set(selection.Contains(target));
	}

	public void OnToggleChanged()
	{
		if (m_Toggle.value)
		{
			if (!m_Selection.Contains(m_Target))
			{
				m_Selection.Add(m_Target);
			}
		}
		else
		{
			m_Selection.Remove(m_Target);
		}
	}
}
