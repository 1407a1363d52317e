/*
 * One selectable row in the minimap tracking list, showing an enemy alliance as
 * K{world}.({acronym}){name}. A click clears the highlight and tracked marker on every sibling
 * under the same parent, sets them on this row, and then loads tracking data. On success the row
 * shows enemies on the minimap, records the tracked alliance and raises OnAllianceTracked, unless
 * the click was a default selection.
 */
using System;
using DB;
using UnityEngine;

public class AllianceWarMiniMapTrackSlot : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelTrackedName;

	[SerializeField]
	private UISprite _spriteTracked;

	/// <summary>
	/// Captured from the label in SetData so that ResetColor can restore it.
	/// </summary>
	private Color _originColor;

	private DB.AllianceData _oppAllianceData;

	private bool _isTracked;
	private Color _clickColor = new Color(0.92156863f, 0.5372549f, 0.0f);

	/// <summary>
	/// Returns 0 when no alliance data has been set.
	/// </summary>
	public long OppAllianceId
	{
		get
		{
			if (_oppAllianceData != null)
				return _oppAllianceData.allianceId;

			return 0;
		}
	}

	public Action<AllianceData> OnAllianceTracked;

	public void SetData(DB.AllianceData oppAllianceData, bool isTracked = false)
	{
		_oppAllianceData = oppAllianceData;
		_originColor = _labelTrackedName.color;
		_isTracked = isTracked;
		UpdateUI();
	}

	/// <summary>
	/// The highlight and marker change before the server replies and are kept even if LoadTrack
	/// fails. Passing defaultTracked true suppresses OnAllianceTracked.
	/// </summary>
	public void OnTrackSlotClicked(bool defaultTracked = false)
	{
		if (_oppAllianceData == null)
			return;

		ResetAllColor();
		SetColor();
		ResetAllTrackedStatue();
		SetTrackedStatus(true);

		AllianceWarPayload.Instance.LoadTrack(
			_oppAllianceData.allianceId,
			(bool ret, object data) =>
			{
				if (ret)
				{
					MiniMapSystem.Instance.ShowAllianceWarEnemy();
					AllianceWarPayload.Instance.SetTrackedAlliance(_oppAllianceData.allianceId);
					if (OnAllianceTracked != null && !defaultTracked)
						OnAllianceTracked(_oppAllianceData);
				}
			});
	}

	public void SetColor()
	{
		_labelTrackedName.color = _clickColor;
	}

	public void ResetColor()
	{
		_labelTrackedName.color = _originColor;
	}

	public void ResetAllColor()
	{
		// GetComponentsInChildren on the parent also returns this slot, so it is reset along with
		// its siblings.
		AllianceWarMiniMapTrackSlot[] items = this.transform.parent.GetComponentsInChildren<AllianceWarMiniMapTrackSlot> ();
		if ((items != null))
		{
			for (int i = 0; i < items.Length; i++)
			{
				items [i].ResetColor ();
			}
		}
	}

	public void ResetAllTrackedStatue()
	{
		AllianceWarMiniMapTrackSlot[] items = this.transform.parent.GetComponentsInChildren<AllianceWarMiniMapTrackSlot>();
		if ((items != null))
		{
			for (int i = 0; i < items.Length; i++)
			{
				items [i].SetTrackedStatus (false);
			}
		}
	}

	public void SetTrackedStatus(bool isTracked)
	{
		NGUITools.SetActive (_spriteTracked.gameObject, isTracked);
	}

	private void UpdateUI()
	{
		if ( _oppAllianceData == null )
			return;

		_labelTrackedName.text = string.Format ("K{0}.({1}){2}", 
			_oppAllianceData.worldId, _oppAllianceData.allianceAcronym, _oppAllianceData.allianceName);

		SetTrackedStatus (_isTracked);
	}
}
